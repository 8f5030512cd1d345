/*
 * Seat panel for one player, built on the shared player component: it shows the user's name and
 * money, dims itself when hinted, and wraps the turn time bar. Setting Data stores the user and
 * redraws the panel, and Clear empties the panel by setting Data to null.
 */
using Games.Base;
using Games.Base.Components;
using Games.Base.Data;
using Games.Base.Messages;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Games.Engine;

namespace CoTuong.Parts
{
    public class BasePlayer : PlayerComponent
    {
        readonly IBus _bus;
        User _user;

        public BasePlayer(ITextureManager textureManager)
            : base(textureManager)
        {
            _bus = Global.Kernel.Get<IBus>();
        }

        /// <summary>
        /// Returns -1 when no user is set.
        /// </summary>
        public long ID
        {
            get
            {
                if (_user != null)
                    return _user.Id;
                return -1;
            }
        }

        public User Data
        {
            get { return _user; }
            set
            {
                // The user also goes to the base component's User before the panel is redrawn.
                User = value;
                _user = value;
                ShowInfo();
            }
        }

        public int Seat { get; set; }

        public bool Hint { get; set; }

        /// <summary>
        /// Plays the timeout warning only on the local user's own panel; Data must be set when this
        /// fires, since Data.Id is read directly.
        /// </summary>
        protected override void OnTimeIsBeingUp()
        {
            if (Data.Id == Global.UserId)
                _bus.Publish("sound.warn.timeout");
        }

        public override void Load()
        {
            BgPos = new Vector2(7, 7);
            base.Load();
        }

        public void StartTimebar(int time)
        {
            TimeBar.Start(time);
            Invalidate();
        }

        public void StopTimebar()
        {
            TimeBar.Stop();
            Invalidate();
        }

        public void ResumeTimebar(int time)
        {
            TimeBar.Resume(time);
            Invalidate();
        }

        /// <summary>
        /// Stops the time bar and dims background and avatar to alpha 70; a non-empty s replaces
        /// the bottom text.
        /// </summary>
        public void Hide(string s = "")
        {
            TimeBar.Stop();
            BgAlpha = 70;
            AvatarAlpha = 70;
            if (s != "") Bottom = s;
        }

        public void ShowInfo()
        {
            // Hint dims to 70, otherwise the background is 120 and the avatar fully opaque at 255;
            // both are set before the null check, so they also apply with no user.
            BgAlpha = (byte) (Hint ? 70 : 120);
            AvatarAlpha = (byte) (Hint ? 70 : 255);
            if (_user == null) return;
            Top = _user.UserName;
            if (_user.Statistic != null)
                Bottom = Format.ToCurrency(_user.Statistic.Money, false);
            Invalidate();
        }

        /// <summary>
        /// Leaves the panel visible but with Show off and the bar stopped, then the Data setter
        /// runs ShowInfo with no user.
        /// </summary>
        public void Clear()
        {
            Visible = true;
            Show = false;
            StopTimebar();
            Data = null;
        }
    }
}
