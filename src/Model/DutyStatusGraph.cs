using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;

namespace Connect.Driver.Model
{
    // The 24-hour duty-status graph: four rows (OFF, SB, D, ON), a line along the row of each period
    // and a riser between consecutive periods, drawn over the app's graph background image.
    public class DutyStatusGraph
    {
        // The day can load twice at once (the arrows also set the calendar's date): one writer at a time.
        static readonly object fileLock = new object();
        int width;
        int height;
        List<DutyStatus> list;

        /// <summary>
        /// Periods are drawn in list order, so risers join neighbours only if the list is sorted by
        /// StartTime, as DutyStatusGet returns it.
        /// </summary>
        public DutyStatusGraph(int width, int height, List<DutyStatus> list)
        {
            this.width = width;
            this.height = height;
            this.list = list;
        }

        /// <summary>
        /// The date part is ignored and only the time of day counts. The result is capped at the
        /// right edge. Example: width 720 at 18:00 gives 1080 × 720 / 1440 = 540.
        /// </summary>
        float X(DateTime time, int minutes)
        {
            return (float)Math.Min(width, (time.TimeOfDay.TotalMinutes + minutes) * width / 1440.0);
        }

        /// <summary>
        /// These are row centres. With height 200, statuses 1 to 4 give 25, 75, 125 and 175.
        /// </summary>
        float Y(int status)
        {
            return (status - 0.5f) * height / 4;
        }

        public string drawGraph()
        {
            // The file name is fixed, so each call overwrites the previous graph and returns the
            // same path. The Create option makes the folder if it is missing.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "dutystatus_graph.png");

            using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
            using (var paint = new SKPaint { Color = new SKColor(0x20, 0x5E, 0xCF), StrokeWidth = 2, IsAntialias = true })
            {
                var canvas = surface.Canvas;
                // Transparent, so the background image shows around the lines.
                canvas.Clear(SKColors.Transparent);
                DutyStatus previous = null;

                foreach (var status in list)
                {
                    float x = X(status.StartTime, 0);
                    if (previous != null)
                    {
                        // The riser sits at this period's start and goes from the previous row to
                        // this one.
                        canvas.DrawLine(x, Y(previous.Status), x, Y(status.Status), paint);
                    }
                    // A period running past midnight is cut at the right edge by X's cap.
                    canvas.DrawLine(x, Y(status.Status), X(status.StartTime, status.Duration), Y(status.Status), paint);
                    previous = status;
                }

                // Encoding happens outside the lock, so only the file write is serialised.
                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                lock (fileLock)
                {
                    using (var file = File.Create(path))
                    {
                        data.SaveTo(file);
                    }
                }
            }
            return path;
        }
    }
}
