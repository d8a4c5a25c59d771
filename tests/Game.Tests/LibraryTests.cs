// Rules of the author's library (branoren) that the game rests on: ObjectPool, Timer, event dispatch, ScreenOverlay fades.
using System;
using System.Collections.Generic;
using branoren;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LibraryTests : Play
{
	// a prefab of its own per test: the pools are static and outlive a test
	static string prefab()
	{
		// The "N" format gives the Guid as 32 hex digits without hyphens, so each call yields a
		// name that no earlier test has pooled.
		string name = "Thing_" + Guid.NewGuid().ToString("N");
		GameObject template = new GameObject(name);
		template.SetActive(false);
		// The template is registered under Tests/<name>, and the pool is filled from that path,
		// but the pool is keyed by the bare name, as hasInstance(name) and getInstance(name, ...)
		// below show.
		StandIn.RegisterResource("Tests/" + name, template);
		return name;
	}

	[Fact]
	public void poolFilledFromResourcesHandsOutItsCopiesThenMakesMore()
	{
		string name = prefab();
		Assert.False(ObjectPool.hasInstance(name));
		ObjectPool.poolInstanceFromResourses("Tests/" + name, 2);
		Assert.True(ObjectPool.hasInstance(name));

		List<GameObject> taken = new List<GameObject>();
		// The pool was filled with 2, yet 3 distinct objects come back, so the third is made on
		// demand.
		for (int i = 0; i < 3; i++) taken.Add(ObjectPool.getInstance(name, true));
		Assert.Equal(3, new HashSet<GameObject>(taken).Count);
		// Every copy keeps the exact prefab name and is active because true was passed; the extra
		// call with false must hand out an inactive one.
		Assert.All(taken, go => { Assert.Equal(name, go.name); Assert.True(go.activeSelf); });
		Assert.False(ObjectPool.getInstance(name, false).activeSelf);
	}

	[Fact]
	public void pooledObjectComesBackInactiveOutOfItsParentAndIsReused()
	{
		string name = prefab();
		ObjectPool.poolInstanceFromResourses("Tests/" + name, 1);
		GameObject go = ObjectPool.getInstance(name, true);
		// The object is parented under a holder first, so the detaching done by poolInstance shows
		// in the null parent checked below.
		go.transform.SetParent(new GameObject("Holder").transform, false);

		ObjectPool.poolInstance(go);
		Assert.False(go.activeSelf);
		Assert.Null(go.transform.parent);
		// Assert.Same proves the returned object is the one pooled, not a new copy.
		Assert.Same(go, ObjectPool.getInstance(name, true));

		// any object is taken back under its name, without "(Clone)"
		GameObject clone = UnityEngine.Object.Instantiate(go);
		ObjectPool.poolInstance(clone);
		Assert.Equal(name, clone.name);
		Assert.Same(clone, ObjectPool.getInstance(name, true));
	}

	[Fact]
	public void poolMakesNewCopiesWhenASceneLoadDestroyedItsOwn()
	{
		string name = prefab();
		ObjectPool.poolInstanceFromResourses("Tests/" + name, 1);
		GameObject first = ObjectPool.getInstance(name, true);
		ObjectPool.poolInstance(first);
		// Loading another scene and letting a frame pass destroys the pooled object, which then
		// compares equal to null through Unity's destroyed-object equality.
		cmd("load test");
		cmd("frame");
		Assert.True(first == null);
		// Even though its only copy was destroyed, the pool must still hand out a live, active
		// object.
		GameObject go = ObjectPool.getInstance(name, true);
		Assert.True(go != null);
		Assert.True(go.activeSelf);
	}

	[Fact]
	public void timerTicksRepeatCountTimesThenCompletes()
	{
		Timer timer = new Timer(100f, 3);
		List<string> heard = new List<string>();
		object target = null;
		// Each entry joins the event type with currentCount read at dispatch time, so "timer2" is
		// the type "timer" heard while the count is 2.
		timer.addEventListener(Timer.TIMER, e => { heard.Add(e.type + timer.currentCount); target = e.target; });
		timer.addEventListener(Timer.TIMER_COMPLETE, e => heard.Add(e.type));
		timer.start();
		// A run of 0.06 is shorter than the 100 delay, so nothing is heard yet; the run 1 that
		// follows covers all three ticks and the completion.
		cmd("run 0.06");
		Assert.Empty(heard);
		cmd("run 1");
		Assert.Equal(new[] { "timer1", "timer2", "timer3", "timerComplete" }, heard);
		Assert.Same(timer, target);
		Assert.False(timer.running);

		// a completed timer starts over
		heard.Clear();
		// The single "timer1" heard after run 0.1 shows that a restart after completion begins
		// counting again from zero.
		timer.start();
		cmd("run 0.1");
		Assert.Equal(new[] { "timer1" }, heard);
	}

	[Fact]
	public void timerStopsAndResetsAndRunsInRealTime()
	{
		Timer timer = new Timer(200f);
		int ticks = 0;
		timer.addEventListener(Timer.TIMER, e => ticks++);
		timer.start();
		// 5 ticks from run 1 under a time scale of 0.1 is 1 / 0.2 = 5, which matches a 200 delay
		// counted in unscaled time.
		Time.timeScale = 0.1f;
		cmd("run 1");
		// The time scale is restored before the assertion, so a failure cannot leave the global
		// scale at 0.1.
		Time.timeScale = 1f;
		Assert.Equal(5, ticks);

		timer.stop();
		cmd("run 1");
		Assert.Equal(5, ticks);
		// stop keeps the count at 5 and the stopped run adds no ticks; only reset puts the count
		// back to 0.
		Assert.Equal(5, timer.currentCount);
		timer.reset();
		Assert.Equal(0, timer.currentCount);
		timer.start();
		cmd("run 0.5");
		// After the reset, run 0.5 gives 0.5 / 0.2 = 2.5, so 2 more ticks, and 5 + 2 = 7.
		Assert.Equal(7, ticks);
		timer.stop();
	}

	[Fact]
	public void dispatcherSetsTargetAndAListenerMayRemoveItselfMidDispatch()
	{
		MonoBehaviourDispatcher d = new GameObject("D").AddComponent<MonoBehaviourDispatcher>();
		List<string> heard = new List<string>();
		Action<CustomEvent> once = null;
		// The listener removes itself while the event is being dispatched. The expected list holds
		// "once" a single time, so neither of its two registrations fires again, including the
		// later one in that same first dispatch.
		once = e => { heard.Add("once"); d.removeEventListener("go", once); };
		d.addEventListener("go", once);
		d.addEventListener("go", e => { heard.Add("always:" + e.data); Assert.Same(d, e.target); });
		d.addEventListener("go", once);

		d.dispatchEvent(new CustomEvent("go", 1));
		d.dispatchEvent(new CustomEvent("go", 2));
		// No listener is registered for "other", so this dispatch adds nothing.
		// hasEventListener("go") stays true because the "always" listener remains registered.
		d.dispatchEvent(new CustomEvent("other"));
		Assert.Equal(new[] { "once", "always:1", "always:2" }, heard);
		Assert.True(d.hasEventListener("go"));
		Assert.False(d.hasEventListener("other"));
	}

	[Fact]
	public void overlayUncoversOnStartAndEachFadeReportsItsEnd()
	{
		// The GameObject constructor adds Image and ScreenOverlay, so the overlay finds its Image
		// on the same object.
		ScreenOverlay overlay = new GameObject("ScreenOverlay", typeof(Image), typeof(ScreenOverlay)).GetComponent<ScreenOverlay>();
		Image image = overlay.GetComponent<Image>();
		int completes = 0, events = 0;
		overlay.onCompleteEvent += () => completes++;
		overlay.addEventListener(ScreenOverlay.COMPLETE, e => events++);
		Assert.True(image.enabled);
		Assert.True(overlay.objectEnabled);

		// Without any call, the overlay starts covered and has faded out by run 0.6. It reports
		// that single end through both the C# event and the COMPLETE dispatch, then disables
		// itself and its image.
		cmd("run 0.6");
		Assert.Equal(1, completes);
		Assert.Equal(1, events);
		Assert.False(overlay.objectEnabled);
		Assert.False(image.enabled);

		// covers after its delay; in real time it ignores the time scale
		Time.timeScale = 0f;
		// With the time scale at 0, the fade can only advance if it counts unscaled time. Its end,
		// at 0.2 + 0.3 = 0.5, falls between the run totals 0.4 (alpha still partial) and 0.6
		// (alpha 1, second completion).
		overlay.fadeIn(0.2f, 0.3f, true);
		cmd("run 0.4");
		Assert.Equal(1, completes);
		Assert.True(image.color.a > 0f && image.color.a < 1f);
		cmd("run 0.2");
		Time.timeScale = 1f;
		Assert.Equal(2, completes);
		Assert.Equal(2, events);
		Assert.Equal(1f, image.color.a);
		Assert.True(overlay.objectEnabled);
	}
}
