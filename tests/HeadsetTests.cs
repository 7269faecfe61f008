using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

public class HeadsetTests
{
	[DllImport("libc")] static extern int kill(int pid, int sig);
	[DllImport("libc")] static extern int posix_openpt(int flags);
	[DllImport("libc")] static extern int grantpt(int fd);
	[DllImport("libc")] static extern int unlockpt(int fd);
	[DllImport("libc")] static extern IntPtr ptsname(int fd);
	[DllImport("libc")] static extern nint write(int fd, byte[] b, nint n);
	[DllImport("libc")] static extern int close(int fd);

	// The headset stand-in built beside the tests, linked in a fresh temp folder; killed at the end.
	sealed class Device : IDisposable
	{
		/// <summary>
		/// Each device gets its own temp folder, so link paths never collide and Dispose can delete
		/// the folder whole.
		/// </summary>
		public readonly string link = Path.Combine(Directory.CreateTempSubdirectory().FullName, "headset");
		readonly List<string> said = new List<string>();
		readonly Process process;
		public Device(string readings)
		{
			process = Process.Start(new ProcessStartInfo(AppContext.BaseDirectory.Replace("tests/bin", "stubs/Headset/bin") + "Headset", link + " " + readings) { RedirectStandardInput = true, RedirectStandardOutput = true });
			process.OutputDataReceived += (s, e) => { lock (said) said.Add(e.Data); };
			process.BeginOutputReadLine();
			// The stub prints "ready" only after its link exists, so connecting any sooner would
			// find no port; the wait gives up after 30 s.
			Assert.True(SpinWait.SpinUntil(() => Said("ready"), 30000));
		}
		/// <summary>
		/// Output lines can be null at end of stream, hence the null-tolerant prefix check.
		/// </summary>
		public bool Said(string line) { lock (said) return said.Any(l => l?.StartsWith(line) == true); }
		/// <summary>
		/// The loss test relies on Pause(true) silencing the device and Pause(false) bringing it
		/// back without relinking.
		/// </summary>
		public void Pause(bool paused) { kill(process.Id, paused ? 19 : 18); }
		public void Dispose()
		{
			Host.SendToAll("OnApplicationQuit");
			process.Kill();
			process.WaitForExit();
			Directory.Delete(Path.GetDirectoryName(link), true);
		}
	}

	/// <summary>
	/// Looked up on each use, because every Play.Start builds a fresh world with a new ThinkGear
	/// object.
	/// </summary>
	static DataController Data => Play.Find<DataController>("ThinkGear");
	// Steps frames, sleeping a little each, so the device's real clock keeps up.
	static bool Paced(Func<bool> condition, int frames = 6000) { return Host.StepUntil(() => { Thread.Sleep(2); return condition(); }, frames); }
	// Connects through the port box, or else the signal meter's Initial port field.
	static void Connect(string port, bool box = false)
	{
		// BackQuote opens the port box, so the typed path goes into its field.
		if (box) Host.Press(KeyCode.BackQuote);
		Host.Type(0, port);
		Host.Click("Connect");
		// Paced allows up to 6000 frames of at least 2 ms each, which gives the device's first
		// packet at least 12 s of real time.
		Assert.True(Paced(() => Play.Shows("button Disconnect")));
	}
	// A pseudo-terminal the test writes packets into, as a headset would.
	static int Pty(out string slave)
	{
		int m = posix_openpt(0x102);
		grantpt(m);
		unlockpt(m);
		slave = Marshal.PtrToStringAnsi(ptsname(m));
		return m;
	}
	static void Send(int pty, byte[] bytes) { write(pty, bytes, bytes.Length); }
	static byte[] Packet(int fault, params byte[] payload) { return new byte[] { 0xAA, 0xAA, (byte)payload.Length }.Concat(payload).Append((byte)(~payload.Sum(b => b) + fault)).ToArray(); }
	/// <summary>
	/// The game is told to quit before the master end is closed.
	/// </summary>
	static void Quit(int pty) { Host.SendToAll("OnApplicationQuit"); close(pty); }
	static void ThroughTheSlides()
	{
		// The four slide headers must appear in order, one click each; the last is the signal
		// check itself.
		foreach (var header in new[] { "The headband", "The sensor", "The ear clip", "Checking the signal" })
		{
			Host.Press(KeyCode.Mouse0);
			Assert.True(Host.StepUntil(() => Play.Shows("label " + header)));
		}
	}

	[Fact]
	public void HeadsetConnectsShowsItsSignalTakesTheConfigByteAndDisconnects()
	{
		Play.Start("Main", advanced: true);
		// Attention 60, meditation 40 and poor signal 30, sent once a second.
		using var device = new Device("60 40 30");
		Host.Type(0, device.link);
		Host.Click("Connect");
		Host.Step();
		// One frame after Connect only the scan label shows; the readings come later, so signal4
		// is waited for with Paced.
		Assert.True(Play.Shows("label Scanning " + device.link + "..."));
		Assert.True(Paced(() => Play.Shows("image signal4")));
		Assert.Equal(60, Data.headsetData.attention);
		Host.Type(0, "7F");
		Host.Click("Send");
		Assert.True(SpinWait.SpinUntil(() => device.Said("received 0x7F"), 30000));
		Host.Click("Disconnect");
		Host.Step();
		Assert.True(Play.Shows("button Connect") && !Data.IsHeadsetInitialized);
		// Demo mode connects with no device, reports poor signal 0 and draws no quality text.
		Host.Click("Demo mode");
		Host.Click("Connect");
		Host.Step();
		Assert.True(Data.IsDemo && Data.headsetData.poorSignalValue == 0 && Play.Shows("button Disconnect") && !Play.Shows("Brainwave quality"));
	}

	[Fact]
	public void PortBoxQueriesTheTypedPort()
	{
		Play.Start();
		using var device = new Device("60 40 0");
		Connect(device.link, true);
		Assert.False(Play.Shows("field"));
	}

	[Fact]
	public void AttentionOrMeditationForLiftDrivesThePlayerAndTheForceMeter()
	{
		var player = Play.Spawned();
		using var device = new Device("60 40 0");
		Connect(device.link, true);
		// Before any weapon is chosen, eSenseValue follows attention 60; key 3 picks lift, which
		// follows meditation 40 and redraws the meditation meter bar.
		Assert.True(Host.StepUntil(() => player.eSenseValue == 60));
		Host.Press(KeyCode.Alpha3);
		Assert.True(Host.StepUntil(() => player.eSenseValue == 40 && Host.Drawn.Any(l => l.StartsWith("texture meditation-meter-bar") && l.EndsWith(" 125)"))));
	}

	[Fact]
	public void FittingTutorialPassesOnAGoodSignalAndStartsTheTrainingGrounds()
	{
		Play.Start("Tutorial", advanced: true);
		using var device = new Device("60 40 0");
		Connect(device.link);
		ThroughTheSlides();
		// Poor signal 0 passes the check; one more click loads the training grounds with this game
		// as server.
		Assert.True(Host.StepUntil(() => Play.Shows("label Signal found")));
		Host.Press(KeyCode.Mouse0);
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "The Training Grounds" && Network.isServer));
	}

	[Fact]
	public void FittingCheckFailsAfterTheTimeoutRetriesOnAClickSkipsOnBAndEscapeLeaves()
	{
		Play.Start("Tutorial");
		Host.Press(KeyCode.Escape);
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "Main", 5));
		Play.Start("Tutorial");
		ThroughTheSlides();
		// With no device, nine seconds are not yet enough to fail, so the check still shows its
		// header.
		Host.Run(9);
		Assert.True(Play.Shows("label Checking the signal"));
		Assert.True(Host.StepUntil(() => Play.Shows("label No signal")));
		Host.Press(KeyCode.Mouse0);
		Assert.True(Host.StepUntil(() => Play.Shows("label Checking the signal")));
		// After one click the retry fails again within 900 frames; B then skips the check.
		Assert.True(Host.StepUntil(() => Play.Shows("label No signal"), 900));
		Host.Press(KeyCode.B);
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "The Training Grounds" && Network.isServer));
	}

	[Fact]
	public void BadChecksumChangesNothingAndLongRowsAreSkipped()
	{
		Play.Start("Main", advanced: true);
		int pty = Pty(out string slave);
		Host.Type(0, slave);
		Host.Click("Connect");
		Host.Step();
		// A raw row whose bytes would read as attention 99.
		Send(pty, Packet(0, 2, 0, 4, 60, 5, 40, 0x80, 2, 4, 99));
		Assert.True(Paced(() => Play.Shows("button Disconnect")));
		Assert.Equal(60, Data.headsetData.attention);
		// The meditation-99 packet has a checksum one too high and is dropped whole; the good
		// packet after it still sets attention 30, and meditation stays 40.
		Send(pty, Packet(1, 5, 99).Concat(Packet(0, 4, 30)).ToArray());
		Assert.True(Paced(() => Data.headsetData.attention == 30));
		Assert.Equal(40, Data.headsetData.meditation);
		Quit(pty);
	}

	[Fact]
	public void ScanWhereNothingAnswersFailsAndSkipGivesUpAtOnce()
	{
		Play.Start("Main", advanced: true);
		int pty = Pty(out string slave);
		Host.Type(0, slave);
		Host.Click("Connect");
		// Ten frames in, the scan is still running, since nothing has been written to the pty.
		Host.Step(10);
		Assert.True(Play.Shows("label Scanning " + slave + "..."));
		// With no packets arriving, the scan gives up and the Connect button returns.
		Assert.True(Paced(() => Play.Shows("button Connect")));
		Host.Click("Connect");
		// Skip clicked during a fresh scan gives up within one frame.
		Host.Click("Skip");
		Host.Step();
		Assert.True(Play.Shows("button Connect"));
		Quit(pty);
	}

	[Fact]
	public void StoppedDeviceIsLostAndReconnectedUntilStopIsClicked()
	{
		Play.Start("Main", advanced: true);
		using var device = new Device("60 40 0");
		Connect(device.link);
		// The game reports the loss and drops its initialized flag.
		device.Pause(true);
		Assert.True(Paced(() => Play.Shows("label Connection lost, reconnecting...")));
		Assert.False(Data.IsHeadsetInitialized);
		device.Pause(false);
		// On resume it reconnects without a click.
		Assert.True(Paced(() => Play.Shows("button Disconnect")));
		device.Pause(true);
		// A second loss ends in the retry state, which is still shown ten frames later.
		Assert.True(Paced(() => Play.Shows("label Retrying " + device.link + "...")));
		Host.Step(10);
		Assert.True(Play.Shows("label Retrying " + device.link + "..."));
		Host.Click("Stop");
		device.Pause(false);
		Host.Step();
		// StepUntil returns false when its condition never holds, so this asserts that Connect
		// stays drawn for all 1000 frames while the device is live again.
		Assert.False(Paced(() => !Play.Shows("button Connect"), 1000));
	}
}
