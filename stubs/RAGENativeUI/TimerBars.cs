// Stand-in for RAGENativeUI: the timer bars hold their values; drawing prints nothing (there is no screen).
using System.Collections.Generic;

namespace RAGENativeUI.Elements
{
    public abstract class TimerBarBase
    {
        protected TimerBarBase(string label) { Label = label; }
        public string Label { get; set; }
    }

    public class BarTimerBar : TimerBarBase
    {
        public BarTimerBar(string label) : base(label) { }
        /// <summary>Fill of the bar, 0 to 1.</summary>
        public float Percentage { get; set; }
    }

    public class TimerBarPool
    {
        private readonly List<TimerBarBase> bars = new List<TimerBarBase>();
        public void Add(TimerBarBase bar) => bars.Add(bar);
        public void Remove(TimerBarBase bar) => bars.Remove(bar);
        public IReadOnlyList<TimerBarBase> Bars => bars;
        public void Clear() => bars.Clear();
        public void Draw() { }
    }
}
