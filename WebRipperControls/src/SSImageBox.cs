/*
 * Shows an image centered on a black background and, when the image is larger than the control,
 * shows a proportionally shrunk bitmap copy instead. setImage and OnResize both keep the caller's
 * image in mOriginalImage and rebuild the displayed image from it. After each swap, they dispose
 * the scaled copy that was shown before. The caller's original is never disposed here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WebRipperControls
{
    public class SSImageBox : PictureBox
    {
        private System.ComponentModel.Container components = null;
        private Image mOriginalImage = null;

        public SSImageBox()
        {
            InitializeComponent();
            this.BackColor = Color.Black;
        }

        public void setImage(Image aImage)
        {
            //make it so the image is always centered and not stretched beyond its original size
            SizeMode = PictureBoxSizeMode.CenterImage;
            // A displayed image that differs from the stored original is a copy this control made,
            // so it is captured here and disposed only after Image no longer refers to it.
            Image scaledCopy = Image != mOriginalImage ? Image : null;
            mOriginalImage = aImage;
            //resize the image to fit the control if itcannot be displayed
            if (needsResizing(aImage) == true)
                Image = resizeImage(aImage);
            else
                Image = aImage;
            if (scaledCopy != null)
                scaledCopy.Dispose();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Image scaledCopy = Image != mOriginalImage ? Image : null;
            // The copy is always rebuilt from the original, so when the control grows large enough
            // the full-size original is shown again.
            if (mOriginalImage != null && needsResizing(mOriginalImage) == true)
                Image = resizeImage(mOriginalImage);
            else
                Image = mOriginalImage;
            if (scaledCopy != null)
                scaledCopy.Dispose();
        }

        private bool needsResizing(Image aImage)
        {
            // A null image, or one that fits in both dimensions, needs no resizing.
            if (aImage != null)
                if (aImage.Width > Width || aImage.Height > Height)
                    return true;

            return false;
        }

        private Image resizeImage(Image aImage)
        {
            // If the Bitmap constructor throws, for example on a zero target size from a collapsed
            // control, null is returned and the control shows no image.
            try
            {
                if (aImage != null)
                {
                    Size resizeTo = getScaledImageDimensions(aImage.Width, aImage.Height, Width, Height);
                    // A new bitmap is made on every resize; the callers dispose the copy it
                    // replaces.
                    return new Bitmap(aImage, resizeTo.Width, resizeTo.Height);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private Size getScaledImageDimensions(int currentImageWidth, int currentImageHeight, int desiredImageWidth, int desiredImageHeight)
        {
            /**
             * This is a very simple resizing function.
             * This could be replace by your own scale calculation method.
             **/
            double valueToMultiply = 0;

            // The factor depends only on the control's shape, since both branches are the same:
            // width ratio for a taller-than-wide control, else height ratio. An 800x600 image in a
            // 400x200 control gives 200/600, about 266x200.
            if (currentImageHeight > currentImageWidth)
                if (desiredImageHeight > desiredImageWidth)
                    valueToMultiply = (double)desiredImageWidth / (double)currentImageWidth;
                else
                    valueToMultiply = (double)desiredImageHeight / (double)currentImageHeight;
            else
                if (desiredImageHeight > desiredImageWidth)
                    valueToMultiply = (double)desiredImageWidth / (double)currentImageWidth;
                else
                    valueToMultiply = (double)desiredImageHeight / (double)currentImageHeight;

            Size newSize = new Size(
                (int)(currentImageWidth * valueToMultiply),
                (int)(currentImageHeight * valueToMultiply));

            // If one dimension still overflows, the factor is lowered in 0.001 steps. For an
            // 800x200 image in a 400x300 control, it starts at 1.5 (1200x300) and ends near 0.5
            // (about 400x100).
            while (newSize.Width > desiredImageWidth || newSize.Height > desiredImageHeight)
            {
                valueToMultiply -= 0.001;

                newSize = new Size(
                    (int)(currentImageWidth * valueToMultiply),
                    (int)(currentImageHeight * valueToMultiply));
            }

            return newSize;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
