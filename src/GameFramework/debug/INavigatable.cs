/*
 * Focus changes, four directional inputs that return a bool, and an enter action.
 */
namespace GameFramework.debug
{
	public interface INavigatable
	{
		void OnFocus();
		void OnUnfocus();
		
		bool OnUp();
		bool OnDown();
		bool OnLeft();
		bool OnRight();
		void OnEnter();
    }
} // GameFramework.debug
