/*
 * Exercises the shared named values that tie the plant together: lookup by object and name, change
 * notification and display formatting. It then checks the rule simulations, compiled or read from
 * a rules file, that drive stove temperatures, valve states and flows as time runs and keys are
 * pressed.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class PlantTests
{
	class Reader : ISharedPropertyUser
	{
		public int Calls;
		public void PropertyUpdated() { Calls++; }
	}

	[Fact]
	public void SharedValuesAreFoundByObjectAndNameAndNotifyReadersOnlyOnChange()
	{
		Scene.Start();
		GameObject valve = Scene.Object("Stove 2 Hot Blast Valve");
		Reader reader = new Reader();
		// Registers the reader on the valve's Valve State and returns that property, which the
		// next three lookups must all find again.
		SharedProperty state = InteractionSystem.Depend(valve, reader, "Valve State");
		Assert.Same(state, InteractionSystem.GetProp("Stove 2 Hot Blast Valve.Valve State"));
		Assert.Same(state, InteractionSystem.Connect(valve, "Valve State"));
		Assert.Same(state, InteractionSystem.Link(valve, "Stove 2 Hot Blast Valve.Valve State"));
		Assert.Null(InteractionSystem.Connect(valve, "No Such Value"));
		// An unknown path reads as an empty string rather than an error.
		Assert.Equal(string.Empty, InteractionSystem.GetValue("Nowhere.Nothing"));
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "1");
		// The second write repeats the same value, so only one notification follows.
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "1");
		Assert.Equal(1, reader.Calls);
		Assert.Equal("Open", ((SharedVariable)state).AsString());
		// 7 has no named state, so it shows as Unknown.
		state.Set("7");
		Assert.Equal("Unknown", ((SharedVariable)state).AsString());
		SharedVariable temperature = (SharedVariable)InteractionSystem.GetProp("Stove 1.Temperature");
		// The value is shown rounded to a whole number with its unit, so 1234.6 shows as 1235 Deg
		// C. Text that is not a number is kept as it is.
		temperature.Set("1234.6");
		Assert.Equal("1235 Deg C", temperature.AsString());
		temperature.Set("hot");
		Assert.Equal("hot Deg C", temperature.AsString());
	}

	[Fact]
	public void CompiledRulesRampTowardTheValveTargetsAndValveLogicHandsTheBlastOn()
	{
		Scene.Start(compiled: true);
		Host.Run(1);
		Assert.Equal(1490, Scene.Number("Stove 1.Temperature"), 0);
		Assert.Equal(1808, Scene.Number("Stove 2.Temperature"), 0);
		// Once Stove 1 drops to 1200, the valve states change during SetValue itself, without
		// waiting for a frame.
		InteractionSystem.SetValue("Stove 1.Temperature", "1200");
		Assert.Equal("0", Scene.Value("Stove 1 Hot Blast Valve.Valve State"));
		Assert.Equal("1", Scene.Value("Stove 2 Hot Blast Valve.Valve State"));
		Host.Run(1);
		Assert.Equal(1208, Scene.Number("Stove 1.Temperature"), 0);
		Assert.Equal(1590, Scene.Number("Stove 2 Hot Blast Outlet.Temperature"), 0);
		Assert.Equal(31, Scene.Number("Stove 1 Hot Blast Outlet.Flow Rate"), 0);
		// With Stove 2 and Stove 3 also at 1200, Stove 1's valve opens again.
		InteractionSystem.SetValue("Stove 2.Temperature", "1200");
		InteractionSystem.SetValue("Stove 3.Temperature", "1200");
		Assert.Equal("1", Scene.Value("Stove 1 Hot Blast Valve.Valve State"));
	}

	[Fact]
	public void TheRulesFileMovesThePlantAndTheKeysWorkTheValvesAndMix()
	{
		Scene.Start();
		Host.Run(1);
		Assert.Equal(1490, Scene.Number("Stove 1.Temperature"), 0);
		// Alpha1 sets Stove 1's valve state to 0, and in the next second the stove gains 8
		// degrees.
		Host.Key(KeyCode.Alpha1);
		Assert.Equal("0", Scene.Value("Stove 1 Hot Blast Valve.Valve State"));
		Host.Run(1);
		Assert.Equal(1498, Scene.Number("Stove 1.Temperature"), 0);
		Assert.Equal(30, Scene.Number("Stove 1 Hot Blast Outlet.Flow Rate"), 0);
		Host.Key(KeyCode.Alpha3);
		Host.Run(2);
		Assert.Equal(2000 - 20, Scene.Number("Stove 3.Temperature"), 0);
		Assert.True(Scene.Number("Stove 3 Hot Blast Outlet.Flow Rate") > 50);
		Host.Key(KeyCode.Alpha0);
		Assert.True(Scene.Number("Positioner.Cold Air Mix") > 70);
	}

	[Fact]
	public void RuleActionsAverageRampAtSpeedPassWordsAndDefaultOnlyWhenNothingElseWrites()
	{
		Scene.Start();
		// Switching off Plant Rules means only the rules loaded below run on the test object.
		Scene.Object("Plant Rules").SetActive(false);
		GameObject test = new GameObject("Test");
		foreach(string name in new[] { "Average", "Slow", "Word", "Fallback", "Switch", "Sum" })
			PlantScene.Var(test, name, "0", "", 0, 100);
		// Refreshes the interaction system's list so the six new variables can be found by name.
		Camera.main.GetComponent<InteractionSystem>().UpdateList();
		test.AddComponent<PlantRuleSimulation>().RuleFile = "Rules/branches";
		Assert.DoesNotContain("Exception", Scene.Log(() => Host.Frame()));
		Host.Frame();
		// Slow moves at a fixed speed: it reads 0.4 after two frames and then gains 10 per second,
		// reaching 10.4 after one second.
		Assert.Equal(0.4f, Scene.Number("Test.Slow"), 3);
		Host.Run(1);
		Assert.Equal(50, Scene.Number("Test.Average"));
		Assert.Equal(10.4f, Scene.Number("Test.Slow"), 3);
		Assert.Equal("Open", Scene.Value("Test.Word"));
		Assert.Equal(5, Scene.Number("Test.Fallback"));
		// Setting Switch makes another rule write Fallback, so its default of 5 no longer applies
		// and it reads 9.
		InteractionSystem.SetValue("Test.Switch", "1");
		Host.Run(1);
		Assert.Equal(9, Scene.Number("Test.Fallback"));
		Assert.True(Scene.Number("Test.Sum") > 60);
	}
}
