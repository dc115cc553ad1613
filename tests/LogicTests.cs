/*
 * Checks the logic components that derive plant status, alarms and gauge copies from the valve
 * states, by writing variables with InteractionSystem.SetValue and reading the derived ones with
 * Scene.Value. The theory creates a board object's output variable and calls UpdateList before
 * adding a BasicLogic over the three hot blast valves. It then checks the value written for each
 * expression, and for true rows whether that value is held once SetIfFalse is off.
 */
using UnityEngine;
using Xunit;

public class LogicTests
{
	static void Valves(string one, string two, string three)
	{
		InteractionSystem.SetValue("Stove 1 Hot Blast Valve.Valve State", one);
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", two);
		InteractionSystem.SetValue("Stove 3 Hot Blast Valve.Valve State", three);
	}

	[Fact]
	public void TheLogicComponentsFollowTheValves()
	{
		Scene.Start();
		Scene.Object("Plant Rules").SetActive(false);
		InteractionSystem.SetValue("Stove 2 Hot Blast Valve.Valve State", "1");
		InteractionSystem.SetValue("Stove 1 Hot Blast Valve.Valve State", "0");
		InteractionSystem.SetValue("Stove 2 Hot Blast Outlet.Temperature", "1700");
		InteractionSystem.SetValue("Stove 2 Hot Blast Outlet.Flow Rate", "75");
		InteractionSystem.SetValue("Cold Blast.Flow Rate", "55");
		InteractionSystem.SetValue("Positioner.Cold Air Mix", "33");
		InteractionSystem.SetValue("Stove 1.Temperature", "1999");
		// With stove 2 on blast and stove 1 off, the main copies stove 2's outlet temperature 1700
		// and flow 75, the gauges and panel copy their sources, and the Stove 1 Off Blast alarm
		// reads 1.
		Host.Run(0.1f);
		Assert.Equal("Yes", Scene.Value("Blast Status.Any Stove On Blast"));
		Assert.Equal("Yes", Scene.Value("Blast Status.Stoves Cycling"));
		Assert.Equal("No", Scene.Value("Blast Status.All Stoves Heating"));
		Assert.Equal("1", Scene.Value("Alarms.Stove 1 Off Blast"));
		Assert.Equal("1700", Scene.Value("Hot Blast Main.Temperature"));
		Assert.Equal("75", Scene.Value("Hot Blast Main.Flow Rate"));
		Assert.Equal("No", Scene.Value("Blast Status.All Stoves On Blast"));
		Assert.Equal("No", Scene.Value("Blast Status.No Stove On Blast"));
		Assert.Equal("55", Scene.Value("Cold Blast Gauge.Flow Rate"));
		Assert.Equal("33", Scene.Value("Positioner Gauge.Cold Air Mix"));
		Assert.Equal("1999", Scene.Value("Stove 1 Panel.Temperature"));
		// These asserts follow SetValue with no Host.Run, so All Stoves On Blast and Has Been On
		// Blast must update on the set itself.
		Valves("1", "1", "1");
		Assert.Equal("Yes", Scene.Value("Blast Status.All Stoves On Blast"));
		Assert.Equal("Yes", Scene.Value("Blast Status.Stove 3 Has Been On Blast"));
		// With every valve shut, the main's flow drops to 0 and Blast Lost goes to 1, while Stove
		// 3 Has Been On Blast stays Yes.
		Valves("0", "0", "0");
		Host.Run(0.1f);
		Assert.Equal("No", Scene.Value("Blast Status.Any Stove On Blast"));
		Assert.Equal("No", Scene.Value("Blast Status.Stoves Cycling"));
		Assert.Equal("Yes", Scene.Value("Blast Status.All Stoves Heating"));
		Assert.Equal("Yes", Scene.Value("Blast Status.No Stove On Blast"));
		Assert.Equal("Yes", Scene.Value("Blast Status.Stove 3 Has Been On Blast"));
		Assert.Equal("1", Scene.Value("Alarms.Blast Lost"));
		Assert.Equal("0", Scene.Value("Hot Blast Main.Flow Rate"));
		// Reopening stove 1 clears its off-blast alarm and gives a main flow of 80, but Blast Lost
		// stays at 1.
		InteractionSystem.SetValue("Stove 1 Hot Blast Valve.Valve State", "1");
		Host.Run(0.1f);
		Assert.Equal("0", Scene.Value("Alarms.Stove 1 Off Blast"));
		Assert.Equal("80", Scene.Value("Hot Blast Main.Flow Rate"));
		Assert.Equal("1", Scene.Value("Alarms.Blast Lost"));
	}

	/// <summary>
	/// Each row gives the expression, the three valve states and the expected output. The xor rows
	/// show it true for 1,1,0 and false when all three are 1.
	/// </summary>
	[Theory]
	[InlineData(BasicLogic.Expression.and, "1", "1", "1", "T")]
	[InlineData(BasicLogic.Expression.and, "1", "0", "1", "F")]
	[InlineData(BasicLogic.Expression.or, "0", "0", "1", "T")]
	[InlineData(BasicLogic.Expression.nor, "0", "0", "0", "T")]
	[InlineData(BasicLogic.Expression.nor, "0", "1", "0", "F")]
	[InlineData(BasicLogic.Expression.xor, "1", "1", "0", "T")]
	[InlineData(BasicLogic.Expression.xor, "1", "1", "1", "F")]
	public void BasicLogicExpressions(BasicLogic.Expression expression, string one, string two, string three, string expected)
	{
		Scene.Start();
		Scene.Object("Plant Rules").SetActive(false);
		GameObject board = new GameObject("Board");
		PlantScene.Var(board, "Out", "", "", 0, 1);
		Camera.main.GetComponent<InteractionSystem>().UpdateList();
		BasicLogic logic = board.AddComponent<BasicLogic>();
		logic.VariableName = "Out";
		logic.Comparison = expression;
		logic.ValueIfTrue = "T";
		logic.ValueIfFalse = "F";
		logic.Conditions = new[]
		{
			new BasicCondition { Variable = "Stove 1 Hot Blast Valve.Valve State", Value = "1" },
			new BasicCondition { Variable = "Stove 2 Hot Blast Valve.Valve State", Value = "1" },
			new BasicCondition { Variable = "Stove 3 Hot Blast Valve.Valve State", Value = "1" },
		};
		Host.Frame();
		// Setting every valve to x, which matches none of the conditions' value 1, makes the next
		// call change each valve whatever state the scene began in.
		Valves("x", "x", "x");
		Valves(one, two, three);
		Assert.Equal(expected, Scene.Value("Board.Out"));
		// A written F cannot be told apart from a held one, so only true rows go on to check
		// SetIfFalse.
		if(expected == "F") return;
		// With SetIfFalse off, the valves are driven to make the expression false (all 1 for nor,
		// all 0 for the others), and the output must keep its true value.
		logic.SetIfFalse = false;
		if(expression == BasicLogic.Expression.nor) Valves("1", "1", "1");
		else Valves("0", "0", "0");
		Assert.Equal(expected, Scene.Value("Board.Out"));
	}
}
