/*
 * Keeps an ordered list of download jobs, shown in a list view, and runs them one at a time. The
 * constructor records a start time and, when save-on-exit is enabled, reloads jobs saved as XML in
 * the settings folder. startNextJob starts the first waiting job once the current one stops
 * running, and mCurrentJob holds that job's index. Pause, resume and download totals act across
 * every job, and the overall rate divides active kilobytes by the time since construction.
 */
using System;
using WebRipper;
using System.Collections;
using System.IO;
using System.Windows.Forms ;
using System.Xml;

partial class JobControl
{
    public JobControl(ListView aLstJobListView)
    {
        mLstJobListView = aLstJobListView;
        // Minus one means no job is current yet.
        mCurrentJob = -1;
        mJobsPaused = false;

        mStartTimeStamp = DateTime.UtcNow;

        if(ConfigurationManager.get().getSaveOnExitEnabled() == true)
        {
            loadJobs();
        }
    }
    
    /// <summary>
    /// The queue: while the current job runs the others wait; once it has finished, or when none
    /// is current, the next waiting job is started.
    /// </summary>
    public void startNextJob()
    {
        if(mJobList == null)
        {
            return;
        }

        // A current job that is neither waiting nor finished is still running, so nothing new
        // starts; the bounds check covers an index left past the end after removals.
        if(mCurrentJob != -1 && mCurrentJob < mJobList.Count)
        {
            WebRipperJob current = getJob(mCurrentJob);
            if(current.getCurrentJobState() != WebRipperJob.CWebRipperJobState_Waiting && !current.isJobFinished())
            {
                return;
            }
        }

        // Cleared first so it stays minus one when no job is waiting.
        mCurrentJob = -1;
        for(int i=0; i < mJobList.Count; i++)
        {
            if(getJob(i).getCurrentJobState() == WebRipperJob.CWebRipperJobState_Waiting)
            {
                mCurrentJob = i;
                getJob(i).start();
                return;
            }
        }
    }

    private static string getJobsFile()
    {
        return Path.Combine(ConfigurationManager.get().getSettingsFolder(), "jobs.xml");
    }

    /// <summary>
    /// Writes the definitions of all jobs into the jobs file.
    /// </summary>
    public void saveJobs()
    {
        XmlDocument document = new XmlDocument();
        document.AppendChild(document.CreateElement("jobs"));
        for(int i=0; i < getJobCount(); i++)
        {
            // Each job writes its own definition into a new "job" element under the "jobs" root,
            // and Save replaces any earlier file.
            getJob(i).save((XmlElement)document.DocumentElement.AppendChild(document.CreateElement("job")));
        }
        document.Save(getJobsFile());
    }

    /// <summary>
    /// Adds the jobs of the jobs file, if there is one, to the list and to the job list view.
    /// </summary>
    public void loadJobs()
    {
        if(!File.Exists(getJobsFile()))
        {
            return;
        }
        XmlDocument document = new XmlDocument();
        document.Load(getJobsFile());
        foreach(XmlElement element in document.DocumentElement.GetElementsByTagName("job"))
        {
            WebRipperJob job = WebRipperJob.load(element);
            addJob(job);
            // addJob fills only mJobList, so the view is filled here to keep both in the same
            // order.
            mLstJobListView.Items.Add(job);
        }
    }

    public int addJob(WebRipperJob aJob)
    {
        if(mJobList == null)
        {
            // The list is created on the first add; until then the count, pause, resume and total
            // methods treat the null list as empty.
            mJobList = new ArrayList();
        }

        mJobList.Add(aJob);

        return 0;

    }

    public int removeJob(WebRipperJob aJob)
    {
        mJobList.Remove(aJob);
        mLstJobListView.Items.Remove(aJob);

        return 0;
    }

    public int removeJob(int aJobIndex)
    {
        mJobList.RemoveAt(aJobIndex);
        // One index addresses both collections, so they must hold the jobs in the same order.
        mLstJobListView.Items.RemoveAt(aJobIndex);

        return 0;
    }


    public WebRipperJob getJob(int aJobIndex)
    {
        return (WebRipperJob) mJobList[aJobIndex];
    }


    public int getCurrentJob()
    {
        return mCurrentJob;    
    }

    public int getJobCount()
    {
        if(mJobList != null)
        {
            return mJobList.Count;
        }

        return 0;
    }

    public int pauseAll()
    {
        if(mJobList == null)
        {
            return 0;
        }

        for(int i=0; i < mJobList.Count; i++)
        {
            ((WebRipperJob)mJobList[i]).pause();   
        }

        mJobsPaused = true;

        return 0;
    }

    public int resume()
    {
        if(mJobList == null)
        {
            return 0;
        }

        for(int i=0; i < mJobList.Count; i++)
        {
            ((WebRipperJob)mJobList[i]).resume();   
        }

        mJobsPaused = false;

        return 0;
    }

    public bool isJobsPaused()
    {
        return mJobsPaused;
    }

    public bool isAnyJobFinished()
    {

        if(mJobList == null)
        {
            return false;
        }

        for(int i=0; i < mJobList.Count; i++)
        {
            if(((WebRipperJob)mJobList[i]).isJobFinished())
            {
                return true;
            }
        }

        return false;

    }

    public float getAllJobsKbs()
    {
        //calc Kbs based on total download
        //in this case, we averaged from the beginning and 
        // does not take into consider removal of active download

        double totalSeconds = DateTime.UtcNow.Subtract(mStartTimeStamp).TotalSeconds;

        // Megabytes from active jobs times 1000 give kilobytes over the seconds since
        // construction; for example 3 MB after 60 seconds gives 50.
        return (float) (getTotalMbDownloaded(true) * 1000 / totalSeconds);
    }


    public float getTotalMbDownloaded(bool aActiveOnly)
    {
        if(mJobList == null)
        {
            return 0.0f;
        }

        float mb = 0;
        WebRipperJob job;


        for(int i=0; i < mJobList.Count; i++)
        {
            job = ((WebRipperJob)mJobList[i]);

            // With aActiveOnly set, finished and paused jobs are skipped.
            if( (!aActiveOnly) || 
                ( (!job.isJobFinished()) && (!job.isPaused())   ) )
                {
                    mb += job.getTotalDownloadedKB();
                }
        }

        if(mb > 0)
        {
            // Kilobytes are scaled by 0.001, so 1500 KB becomes 1.5.
            return mb * 0.001f; //to Mb
        }

        return 0f;


    }

    //private data
    ListView mLstJobListView;
    ArrayList mJobList;

    /// <summary>
    /// Index into mJobList of the job started last, or minus one.
    /// </summary>
    int mCurrentJob;
    bool mJobsPaused;

    DateTime mStartTimeStamp;

}
