#!/usr/bin/env python3
"""Stand-in for a search engine, for trying search rips on this machine, where no public engine
can be reached. It serves a folder as a web site on 127.0.0.1 and answers the query address
/search?q=WORDS with a page of links to the folder's pages and files whose names hold all the
words (a safe-search part in the query is accepted and has no effect).

    python3 stubs/search_server.py FOLDER [PORT]

Then point the copy of filters.xml beside the program at it, for example:
    <searchengine category="Pictures" address="http://127.0.0.1:8000/search?q={0}" safesearch="&amp;safe=on" />
"""
import functools
import html
import os
import sys
import urllib.parse
from http.server import HTTPServer, SimpleHTTPRequestHandler


class SearchHandler(SimpleHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        if url.path != "/search":
            return super().do_GET()
        words = urllib.parse.parse_qs(url.query).get("q", [""])[0].lower().split()
        links = []
        for folder, _, names in os.walk(self.directory):
            for name in sorted(names):
                if words and all(word in name.lower() for word in words):
                    path = os.path.relpath(os.path.join(folder, name), self.directory).replace(os.sep, "/")
                    links.append('<a href="/%s">%s</a><br>' % (urllib.parse.quote(path), html.escape(path)))
        body = ("<html><body><h1>Results for %s</h1>\n%s\n</body></html>"
                % (html.escape(" ".join(words)), "\n".join(links))).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    root = os.path.abspath(sys.argv[1] if len(sys.argv) > 1 else ".")
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 8000
    server = HTTPServer(("127.0.0.1", port), functools.partial(SearchHandler, directory=root))
    print("Searching %s at http://127.0.0.1:%d/search?q=WORDS" % (root, port))
    server.serve_forever()
