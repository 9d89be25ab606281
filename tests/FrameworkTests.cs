/*
 * Exercises the framework directly in the test process, without a Game: event dispatch, timers,
 * the object pool, locales, easing and number formatting. Timers advance only when runFrames
 * drives EngineHost.runFrame, so each timer check follows a counted batch of frames. The tests
 * share static state such as Time.timeScale, the pool and the current locale, and the timer test
 * sets timeScale back to 1 before it asserts.
 */
using System.Collections.Generic;
using UnityEngine;
using branoren;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The maker's framework, on the engine stand-in of the test process itself.
	/// </summary>
	public class FrameworkTests
	{
		/// <summary>
		/// Twenty frames at the default 0.05 s make one second of frame time.
		/// </summary>
		static void runFrames(int count, float deltaTime = 0.05f)
		{
			for(int i = 0; i < count; i++) EngineHost.runFrame(deltaTime);
		}

		[Fact]
		public void aListenerMayRemoveItselfWhileBeingCalledAndIsAddedOnce()
		{
			MonoBehaviourDispatcher dispatcher = new GameObject("Dispatcher").AddComponent<MonoBehaviourDispatcher>();
			List<string> calls = new List<string>();
			System.Action<CustomEvent> once = null;
			// The listener removes itself while its own dispatch is running; the expected calls
			// show that this neither throws nor skips the next listener, always, in that same
			// dispatch.
			once = customEvent => { calls.Add("once"); dispatcher.removeEventListener("change", once); };
			System.Action<CustomEvent> always = customEvent => calls.Add("always " + customEvent.data + " from " + ReferenceEquals(customEvent.target, dispatcher));

			dispatcher.addEventListener("change", once);
			dispatcher.addEventListener("change", always);
			// The second add of the same delegate is ignored, so each dispatch calls always only
			// once.
			dispatcher.addEventListener("change", always);
			dispatcher.dispatchEvent(new CustomEvent("change", 1));
			dispatcher.dispatchEvent(new CustomEvent("change", 2));
			dispatcher.dispatchEvent(new CustomEvent("other", 3));

			Assert.Equal(new[] { "once", "always 1 from True", "always 2 from True" }, calls);
			Assert.True(dispatcher.hasEventListener("change"));
			Assert.False(dispatcher.hasEventListener("other"));
		}

		[Fact]
		public void aTimerTicksItsRepeatCountThenCompletesAndCanRunAgain()
		{
			Timer timer = new Timer(100, 3);
			int ticks = 0, completes = 0;
			timer.addEventListener("timer", customEvent => ticks++);
			timer.addEventListener("timerComplete", customEvent => completes++);

			timer.start();
			runFrames(20);
			Assert.Equal(new[] { 3, 1 }, new[] { ticks, completes });
			Assert.False(timer.running);

			// started again after completing, it completes with its next tick
			timer.start();
			runFrames(20);
			// The repeat count was left at 3, so the fourth tick already reaches it and completes
			// the timer.
			Assert.Equal(new[] { 4, 2 }, new[] { ticks, completes });

			// reset zeroes the count
			timer.reset();
			timer.start();
			runFrames(20);
			// After reset three full ticks run again, 4 + 3 = 7 ticks, and a third completion
			// follows.
			Assert.Equal(new[] { 7, 3 }, new[] { ticks, completes });

			// time passes for timers while the game is paused
			Time.timeScale = 0;
			Timer paused = new Timer(100, 1);
			paused.addEventListener("timerComplete", customEvent => completes++);
			paused.start();
			// Three frames give 0.15 s of frame time with timeScale at 0, and the one-tick timer
			// still completes.
			runFrames(3);
			Time.timeScale = 1;
			Assert.Equal(4, completes);
		}

		[Fact]
		public void thePoolReusesWhatComesBackAndGrowsWhenEmpty()
		{
			GameObject prefab = new GameObject("Thing");
			prefab.SetActive(false);
			EngineHost.registerPrefab("Tests/Thing", prefab);
			ObjectPool.poolInstanceFromResourses("Tests/Thing", 2);
			Assert.True(ObjectPool.hasInstance("Thing"));

			GameObject first = ObjectPool.getInstance("Thing", true);
			GameObject second = ObjectPool.getInstance("Thing");
			// Both pooled copies are out, so this third call makes a new one, which still bears
			// the name Thing.
			GameObject third = ObjectPool.getInstance("Thing");
			Assert.Equal("Thing", third.name);
			Assert.True(first.activeSelf);
			Assert.False(second.activeSelf);
			Assert.Equal(3, new HashSet<GameObject>() { first, second, third }.Count);

			GameObject parent = new GameObject("Parent");
			first.transform.SetParent(parent.transform);
			ObjectPool.poolInstance(first);
			Assert.False(first.activeSelf);
			Assert.Equal(0, parent.transform.childCount);
			Assert.Same(first, ObjectPool.getInstance("Thing"));
		}

		[Fact]
		public void aLocaleSwitchLoadsItsStringsAndAMissingKeyShowsAsItself()
		{
			LocaleManager.locale = "_de";
			Assert.Equal("Einstellungen", LocaleManager.getString("settings_label"));
			LocaleManager.locale = "_en-us";
			Assert.Equal("Settings", LocaleManager.getString("settings_label"));
			Assert.Equal("no_such_key", LocaleManager.getString("no_such_key"));

			// An unknown locale falls back to _en-us.
			LocaleManager.locale = "_xx";
			Assert.Equal("_en-us", LocaleManager.locale);
		}

		[Fact]
		public void theEasingsStartAndEndExactlyAndEaseOutBackOvershoots()
		{
			Assert.Equal(new[] { 0f, 1f, 0f, 1f }, new[] { LerpEase.easeOutBack(0), LerpEase.easeOutBack(1), LerpEase.easeInOut(0), LerpEase.easeInOut(1) });
			Assert.True(LerpEase.easeOutBack(0.7f) > 1);
			Assert.Equal("1,234.5", NumberFormatter.format(1234.5f));
		}
	}
}
