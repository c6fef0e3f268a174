/*
 * Draws one region of a bitmap, chosen by Rect, stretched into the drawable's bounds, and the
 * drawable owns that bitmap.
 */
using Android.Graphics;
using Android.Graphics.Drawables;

namespace CoreLibrary.Classes
{
    public class BitmapRectDrawable : Drawable 
    {
        public Bitmap Bitmap { get; protected set; }

        public Rect Rect { get; set; }

        /// <summary>
        /// Minus one is PixelFormat.OPAQUE.
        /// </summary>
        public override int Opacity { get; } = -1;
        
        public BitmapRectDrawable(Bitmap bitmap, Rect rect)
        {
            Bitmap = bitmap;
            Rect = rect;
        }

        public override void Draw(Canvas canvas)
        {
            if (Bitmap != null)
            {
                // A null Rect draws the whole bitmap; Bounds comes from whatever view or code
                // sizes the drawable.
                canvas.DrawBitmap(Bitmap, Rect, Bounds, null);
            }
        }

        public override void SetAlpha(int alpha)
        {
            
        }

        public override void SetColorFilter(ColorFilter colorFilter)
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            // The bitmap passed to the constructor is disposed with the drawable, so callers must
            // not keep using it afterwards.
            Bitmap?.Dispose();
            
            base.Dispose(disposing);
        }
    }
}
