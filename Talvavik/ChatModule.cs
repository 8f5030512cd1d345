/*
 * Binds the chat message service as one shared instance for the whole kernel.
 */
using Games.Base.Model;
using Zero.Bus;

using Zero.Core.Kernel;
using Games.Base.Chat;

namespace Talvavik
{
    public class ChatModule : AbstractModule
    {
        protected override void Configure ()
        {
            Bind<IMessageService, MessageService> ().InSingletonScope ();
        }
    }
}
