/*
 * Owns a fixed 256 by 256 Bgr24 bitmap for a view to bind to, and repaints it in place. Clear
 * fills it with black and Draw paints it as bands of solid colour. Both hand their work to
 * SyncHelper.Invoke at Render priority. There they lock the bitmap, write bytes straight into its
 * back buffer through a pointer, mark the whole area dirty and unlock.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using BRIRILIO.Helper;

namespace BRIRILIO.Model.Controller.View
{
    public class PaintBitmapModel : ObservableObject
    {
        public const int RenderSize = 256;

        public WriteableBitmap Bitmap { get; } = new(RenderSize, RenderSize, 96, 96, PixelFormats.Bgr24, null);

        public unsafe void Clear()
        {
            int elementSize = 3;
            int stride = RenderSize * elementSize;

            SyncHelper.Invoke(() =>
            {
                Bitmap.Lock();
                byte* colorP = (byte*)Bitmap.BackBuffer.ToPointer();
                // Zeroes 256 rows of 768 bytes, 196608 bytes in all; all-zero Bgr24 pixels are
                // black.
                for (int i = 0; i < RenderSize * stride; i++)
                {
                    *(colorP + i) = 0;
                }

                Bitmap.AddDirtyRect(new(0, 0, RenderSize, RenderSize));

                Bitmap.Unlock();
            }, DispatcherPriority.Render);
        }

        public unsafe void Draw(Color[] colors, byte originSize)
        {
            int bytesPerPixel = 3;
            int stride = RenderSize * bytesPerPixel;
            // Each colour covers originSize adjacent pixel positions, so there are RenderSize /
            // originSize bands. With originSize 16 there are 16 bands and colors needs at least 16
            // entries; originSize 0 makes this division throw.
            int cellLength = RenderSize / originSize;

            SyncHelper.Invoke(() =>
            {
                Bitmap.Lock();
                byte* dataOfPointer = (byte*)Bitmap.BackBuffer.ToPointer();
                for (int y = 0; y < cellLength; y++)
                {
                    Color color = colors[y];

                    for (int y2 = 0; y2 < originSize; y2++)
                    {
                        int yOffset = (y * originSize) + y2;
                        for (int x = 0; x < RenderSize; x++)
                        {
                            // x steps by whole rows and yOffset by pixels within a row, so each
                            // band runs the full height. With originSize 16, y 1, y2 3 and x 2 the
                            // offset is 2 * 768 + 19 * 3 = 1593.
                            int channelDataOffset = (x * stride) + (yOffset * bytesPerPixel);

                            dataOfPointer[channelDataOffset] = color.B;
                            dataOfPointer[channelDataOffset + 1] = color.G;
                            dataOfPointer[channelDataOffset + 2] = color.R;
                        }
                    }
                }

                Bitmap.AddDirtyRect(new(0, 0, RenderSize, RenderSize));

                Bitmap.Unlock();
            }, DispatcherPriority.Render);
        }
    }
}
