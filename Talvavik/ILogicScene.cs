/*
 * Contract for a scene that can be switched active and inactive.
 */
using Zero;

namespace Talvavik 
{
	interface ILogicScene
	{
		void Active();
		void InActive();
	}
}
