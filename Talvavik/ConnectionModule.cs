/*
 * Provides a constant 15000 named CheckingInterval and one shared ConnectionChecker, which
 * HelloWorld starts after configuration.
 */
using Games.Base;
using Games.Base.Components;
using Zero.Core.Kernel;

namespace Talvavik
{
	public class ConnectionModule : AbstractModule
	{
		protected override void Configure ()
		{
			BindConstant<int>("CheckingInterval", 15000);
			Bind<ConnectionChecker, ConnectionChecker>().InSingletonScope();
		}
	}
}
