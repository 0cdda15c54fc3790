// The host example: plays Unity's part (loads the first scene and runs frames) for the game's scripts.
using System;

namespace UnityPlayer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.WriteLine("UnityPlayer: nothing to start yet");
			return 0;
		}
	}
}
