// Test helper: runs the start's scenes on the engine stand-in, frame by frame on scripted input,
// and keeps what the run printed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
	public readonly StringWriter output = new StringWriter();
	public Vector3 mouse = new Vector3(400, 300, 0);

	public Play(string level, int savedStars = 0)
	{
		Console.SetOut(output);
		PlayerPrefs.path = Path.GetTempFileName();
		if (savedStars > 0) PlayerPrefs.SetInt("level1", savedStars);
		Engine.buildScene = Scenes.Build;
		GameManager.Singleton().LoadLevel(level);
		Frames(1);
	}

	// Runs n frames holding the keys ("d space click"), with a GUI button pressed if given.
	public void Frames(int n, string keys = "", string button = null)
	{
		for (int i = 0; i < n; i++)
		{
			GUI.clicked = button;
			Input.SetFrame(keys.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Input.Code), mouse);
			Engine.Step();
		}
	}

	// Points the mouse at a world point on the z = 0 plane, through the main camera.
	public void Aim(Vector3 world)
	{
		Transform cam = Camera.main.transform;
		float halfHeight = -cam.position.z * (float)Math.Tan(Math.PI / 6);
		mouse = new Vector3(((world.x - cam.position.x) / (halfHeight * 4 / 3) + 1) * 400, ((world.y - cam.position.y) / halfHeight + 1) * 300, 0);
	}

	public static GameObject Get(string name) { return Scenes.named[name]; }
	public static T Get<T>(string name) where T : Component { return (T)Scenes.named[name].GetComponent(typeof(T)); }
	public static Vector3 At(string name) { return Scenes.named[name].transform.position; }
	public static void Move(string name, Vector3 to) { Scenes.named[name].transform.position = to; }
	public bool Printed(string text) { return output.ToString().Contains(text); }
}
