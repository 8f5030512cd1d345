/*
 * Configures the kernel's component container so that the created, joined and view states each
 * flow into the gameplay state served by CoTuongScene. It then creates one CoTuongState per app
 * and registers the message schemas.
 */
using CoTuong.Parts;
using Games.Base;
using Games.Base.Chat;
using Zero.Core.Serialization;
using Zero.Core.Kernel;
using Zero.Games.Engine.Components;

namespace CoTuong
{
    public class CoTuongModule : AbsGameModule
    {
        public CoTuongModule()
            : base(new[] { 114, 112 })
        {
        }
        protected override void InternalConfigure()
        {
            var kernel = Container.Get<IKernel>();
            var container = kernel.Get<IComponentContainer>();
            var cs = kernel.Get<CompactSerializer>();
            container.Flow("cotuong-created", "cotuong-gameplay");
            container.Flow("cotuong-joined", "cotuong-gameplay");
            container.Flow("cotuong-view", "cotuong-gameplay");
            container.Register<CoTuongScene>("cotuong-gameplay", true, false);
            new CoTuongState(Games.Base.Games.CoTuong);
            // CoTuongState's constructor overwrites the static Current, so after this line Current
            // is the CoUp instance.
            new CoTuongState(Games.Base.Games.CoUp);
            new ChineseChessMessage(cs);
        }
    }
}
