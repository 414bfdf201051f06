using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, and persistentDataPath in a folder of the test's own.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath;

	protected GameTest()
	{
		EngineLoop.Reset();
		dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = dataPath;
	}

	/// <summary>
	/// Frames until the condition holds (downloads and bundle reads run in the background).
	/// </summary>
	protected static void RunUntil(Func<bool> condition)
	{
		for (int i = 0; i < 1000 && !condition(); i++)
		{
			EngineLoop.Step(0.02f);
			Thread.Sleep(2);
		}
		Assert.True(condition());
	}

	// Whether the scene's SoundManager is playing the clip.
	protected static bool Playing(string clip)
	{
		return MenuSceneBuilder.Playing().Contains(clip);
	}

	// A key pressed and let go, then a frame.
	protected static void PressKey(KeyCode key)
	{
		Input.SetKey(key, true);
		Input.SetKey(key, false);
		EngineLoop.Step(0.02f);
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
