using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the engine's part and no more. It builds the scene, then runs frames from the
/// commands typed on standard input, one a line, pixels from the top left:
/// click X Y, press X Y, move X Y, release, wait SECONDS, screen, quit.
/// </summary>
public class Program
{
	public static void Main(string[] args){
		Scene.build();
		EngineLoop.step();
		string line;
		while(!EngineLoop.quitRequested && (line=Console.ReadLine())!=null){
			string[] words=line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(words.Length==0)
				continue;
			if(words[0]=="quit")
				break;
			try{
				run(words);
			}catch(Exception e) when (e is FormatException || e is IndexOutOfRangeException){
				Console.WriteLine("commands: click X Y, press X Y, move X Y, release, wait SECONDS, screen, quit");
			}
		}
	}
	
	private static void run(string[] words){
		switch(words[0]){
			case "click":
				EngineLoop.press(number(words[1]), number(words[2]));
				EngineLoop.step();
				EngineLoop.release();
				EngineLoop.step();
				break;
			case "press":
				EngineLoop.press(number(words[1]), number(words[2]));
				EngineLoop.step();
				break;
			case "move":
				EngineLoop.move(number(words[1]), number(words[2]));
				EngineLoop.step();
				break;
			case "release":
				EngineLoop.release();
				EngineLoop.step();
				break;
			case "wait":
				EngineLoop.wait(number(words[1]));
				break;
			case "screen":
				foreach(EngineLoop.DrawnItem item in EngineLoop.screen)
					Console.WriteLine(item);
				Console.WriteLine("time "+Time.time.ToString("0.00", CultureInfo.InvariantCulture));
				break;
			default:
				throw new FormatException();
		}
	}
	
	private static float number(string word){
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
