using System;
using UnityEngine;

namespace Cynevik {
	/// <summary>
	/// Plays a round of the Game scene on commands read from standard input, one a line.
	/// </summary>
	public static class Program {
		public static void Main() {
			var scene = GameScene.Build();
			Console.WriteLine(scene.State());
			string line;
			while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
				Console.WriteLine(scene.Run(line));
			}
		}
	}
}
