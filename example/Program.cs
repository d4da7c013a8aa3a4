using System;

/// <summary>
/// The console host: starts the game on a stage (Arcade, or the one named as the argument), then
/// runs one command a line from stdin and prints what happened ("help" lists the commands).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// "amazon" after the stage starts the Amazon store build instead of the Google Play one.
		GameModel.isAmazonAppStore = args.Length > 1 && args[1] == "amazon";
		GameHost host = new GameHost(args.Length > 0 ? (StageID)Enum.Parse(typeof(StageID), args[0], true) : StageID.Arcade);
		Console.WriteLine("type help for the commands");
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
		{
			Console.Write(host.Execute(line));
			if (line.Trim().ToLowerInvariant() == "quit")
				break;
		}
	}
}
