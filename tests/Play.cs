using System;
using System.IO;
using System.Linq;
using CRPC;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes as its host does: a fresh start, inputs held, frames run; the
/// printed lines are kept. Each test ends the game.
/// </summary>
public abstract class Play : IDisposable
{
	readonly StringWriter printed = new StringWriter();

	protected Play()
	{
		Console.SetOut(printed);
		Scenes.Register();
	}

	protected static void Load(int scene)
	{
		SceneManager.LoadScene(scene);
		Frames(1);
	}

	protected static void Frames(int count, params string[] held)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Hold(held);
			Host.Frame();
		}
	}

	/// <summary>What was printed since the last call.</summary>
	protected string Printed()
	{
		string text = printed.ToString();
		printed.GetStringBuilder().Clear();
		return text;
	}

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	/// <summary>The armed pedestrian, shown or hidden.</summary>
	protected static MainCharacter Pedestrian => CrowdGenerator.AICharacterList.OfType<MainCharacter>().Single();

	protected static GameObject Child(Component parent, string name) => BasicFunctions.GetTransformInChildsByName(parent.transform, name).gameObject;

	public void Dispose() => Host.Quit();
}
