using System;

namespace Connect.Driver.Model
{
    /// <summary>
    /// This is one period on the graph. Status picks the row, with 1 at the top and 4 at the
    /// bottom, and Duration runs from StartTime.
    /// </summary>
    public class DutyStatus
    {
        // 1 OFF, 2 SB, 3 D, 4 ON
        public int Status { get; set; }
        // minutes
        public int Duration { get; set; }
        public DateTime StartTime { get; set; }
    }
}
