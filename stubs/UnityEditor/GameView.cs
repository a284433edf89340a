// Plain stand-in for the Unity editor: only the game view's size, which ProjectUV reads by reflection.
using UnityEngine;

namespace UnityEditor
{
	public class GameView
	{
		static Vector2 GetSizeOfMainGameView()
		{
			return new Vector2(Screen.width, Screen.height);
		}
	}
}
