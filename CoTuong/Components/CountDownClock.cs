/*
 * Shows a countdown for one seat. A child timer with Interval 1000 lowers the remaining count by
 * one per tick, stopping at zero, and each tick redraws the clock. Start loads a value and enables
 * ticking at full opacity. Stop disables ticking and dims the clock to alpha 150, while Reset
 * changes the value without touching the timer. Draw shows the count as mm:ss over an optional
 * stretched background.
 */
#region using

using System;
using Games.Base;
using Games.Base.Components;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;
using Zero.Games.Engine.Interpolations;

#endregion

namespace CoTuong.Components
{
    public class CountDownClock : AbstractCompositeComponent
    {
        /// <summary>
        /// Seat 0 draws its text at offset (60,11); any other value uses (26,8).
        /// </summary>
        public int Seat;
        private readonly Texture _bg;
        private readonly IFont _font;
        private int _time;
        private readonly Timer _timer = new Timer();

        public CountDownClock(Texture bg)
        {
            _font = Global.Font(24,true);
            _bg = bg;
            _timer.Interval = 1000;
            _timer.Tick += OnTick;
            Add(_timer);
        }

        private void OnTick()
        {
            _time = (_time > 0) ? _time - 1 : 0;
            Invalidate(false);
        }

        public void Start(int time)
        {
            _time = time;
            _timer.Enable = true;
            Alpha = 255;
        }

        public void Stop()
        {
            if (_timer != null)
                _timer.Enable = false;
            Alpha = 150;
        }

        public void Reset(int time)
        {
            _time = time;
            Invalidate(false);
        }

        /// <summary>
        /// Formats seconds as hh:mm:ss, capped at 24 hours, and leaves out the hours when they are
        /// zero; e.g. 3725 gives "01:02:05" and 125 gives "02:05".
        /// </summary>
        private String ToDateTime(int time)
        {
            if (time > 24*3600)
                time = 24*3600;
            var hours = time/3600;
            var minutes = ((time%3600)/60);
            var seconds = (time%60);
            var hoursText = hours > 0 ? ((hours > 9) ? hours + ":" : ("0" + hours) + ":") : "";
            var minutesText = minutes > 9 ? minutes + "" : "0" + minutes;
            var secondsText = seconds > 9 ? seconds + "" : "0" + seconds;

            return hoursText + minutesText + ":" + secondsText;
        }

        /// <summary>
        /// Formats seconds as mm:ss, capped at 3600, so anything larger shows "60:00"; e.g. 75
        /// gives "01:15".
        /// </summary>
        private String ToTime(int time)
        {
            if (time > 3600)
                time = 3600;
            var minutes = time/60;
            var seconds = time%60;

            var secondsText = seconds > 9 ? "" + seconds : "0" + seconds;
            var minutesText = minutes > 9 ? "" + minutes : "0" + minutes;

            return minutesText + ":" + secondsText;
        }

        public override void Draw(ICanvas canvas)
        {
            if (_bg != null)
                canvas.Draw(new Quad(Vector2.Zero, Size), _bg, null, Color.White, Effect.Alpha);
            var str = ToTime(_time);
            var pos = (Seat == 0) ? new Vector2(60, 11) : new Vector2(26, 8);
            _font.Draw(canvas, pos, str, Color.White, Effect.Alpha);
        }
    }
}
