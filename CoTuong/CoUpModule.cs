/*
 * Sets up the same three state flows into gameplay and the same CoTuongScene registration as
 * CoTuongModule, but creates no CoTuongState and registers no message schemas.
 */
namespace CoTuong
{
    using CoTuong.Parts;
    using Games.Base;
    using Games.Base.Chat;
    using Zero.Core.Serialization;
    using Zero.Core.Kernel;
    using Zero.Games.Engine.Components;

    public class CoUpModule : AbstractModule
    {
        protected override void Configure()
        {
            var kernel = Container.Get<IKernel>();
            var container = kernel.Get<IComponentContainer>();
            var cs = kernel.Get<CompactSerializer>();
            container.Flow("cotuong-created", "cotuong-gameplay");
            container.Flow("cotuong-joined", "cotuong-gameplay");
            container.Flow("cotuong-view", "cotuong-gameplay");
            container.Register<CoTuongScene>("cotuong-gameplay", true, false);
        }
    }
}
