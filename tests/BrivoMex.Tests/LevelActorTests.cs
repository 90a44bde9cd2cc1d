using System;
using BrivoMex.Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace BrivoMex.Tests
{
	public class LevelActorTests : EngineTest
	{
		readonly ITestOutputHelper output;
		public LevelActorTests(ITestOutputHelper o) { output = o; }

		static void Play(int n)
		{
			Program.Start();
			GlobalReference.game.LoadLevel(n - 1);
			Program.Do("wait 1");
			Program.Do("tap Skip");
		}
		void P(string s) { output.WriteLine(s); }
		void L() { string s = Program.Do("look"); P(s.Substring(s.IndexOf("level:"))); }
		static T F<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

		void R() { Robot r = UnityEngine.Object.FindObjectOfType<Robot>(); P("t=" + Time.time + " robot " + r.transform.position + " laser " + r.laser.state + " fwd " + r.laser.transform.forward + " hit " + (r.laser.hit ? r.laser.hit.name : "-")); }
		[Fact]
		public void Scratch8()
		{
			Play(8);
			R(); L();
			P(Program.Do("wait 1.5")); R();
			P("crate12 " + UnityEngine.Object.FindObjectsOfType<Interactable>()[0].state + " " + UnityEngine.Object.FindObjectsOfType<Interactable>()[1].state+ " " + UnityEngine.Object.FindObjectsOfType<Interactable>()[2].state);
			P(Program.Do("tap Bianca")); R(); L();
			P(Program.Do("swipe -200 0")); R(); L();
			P(Program.Do("wait 0.5")); R(); L();
			P(Program.Do("wait 2")); R(); L();
			P(Program.Do("tap Bloat")); R(); L();
			P(Program.Do("swipe 0 -200")); R(); L();
			P(Program.Do("wait 0.5"));
			P(Program.Do("tap Bubbles")); R(); L();
			P(Program.Do("swipe 0 -200")); R(); L();
			P(Program.Do("swipe 0 200")); R(); L();
			P(Program.Do("wait 0.5"));
			P(Program.Do("tap Bloat")); R(); L();
			P(Program.Do("swipe 0 200")); R(); L();
			for (int i = 0; i < 8; i++) { P(Program.Do("wait 0.5")); R(); }
			foreach (Exception e in Engine.exceptions) P(e.ToString());
		}
		int specials;
		void T(string n) { Program.Do("wait 0.5"); Program.Do("tap " + n); }
		void DT(string n) { T(n); Program.Do("tap " + n); }
		void Lis() { EventManager.AddListener("JELLY_SPECIAL", _ => specials++); }
		[Fact]
		public void ScratchJ()
		{
			Play(6); Lis();
			Jelly_Bloat bl = F<Jelly_Bloat>("Bloat");
			DT("Bloat");
			P("bloated " + bl.bloated + " above " + PlayGlobal.level.grid.At(3, 2, 0) + " specials " + specials);
			P(Program.Do("swipe -200 0")); L();
			T("Undo"); L();
			P("bloated " + bl.bloated + " above " + PlayGlobal.level.grid.At(3, 2, 0) + " specials " + specials);
			Engine.Reset(); EventManager.Init();
			Play(7); Lis();
			DT("Bubbles"); P("specials " + specials); L();
			P(Program.Do("wait 1")); L();
			DT("Bianca"); P("specials " + specials + " fallable " + F<Jelly>("Bianca").fallable);
			P(Program.Do("key UpArrow")); P(Program.Do("wait 1")); L();
			T("Undo"); L();
			T("Undo"); L();
			T("Undo"); L();
			P(Program.Do("wait 1")); L(); P("fallable " + F<Jelly>("Bianca").fallable);
			Engine.Reset(); EventManager.Init(); 
			Play(8); Lis();
			DT("Brute"); P("specials " + specials);
			P(Program.Do("swipe 200 0")); L();
			P("crate " + UnityEngine.Object.FindObjectsOfType<Interactable>()[0].state + UnityEngine.Object.FindObjectsOfType<Interactable>()[0].transform.position);
			T("Undo"); L();
			P("crate " + UnityEngine.Object.FindObjectsOfType<Interactable>()[0].state + UnityEngine.Object.FindObjectsOfType<Interactable>()[0].transform.position);
			T("Undo"); L();
			P(Program.Do("swipe 200 0")); L();
			P("crate " + UnityEngine.Object.FindObjectsOfType<Interactable>()[0].state + UnityEngine.Object.FindObjectsOfType<Interactable>()[0].transform.position);
			foreach (Exception e in Engine.exceptions) P(e.ToString());
		}
	}
}
