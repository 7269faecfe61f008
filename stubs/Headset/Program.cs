// Stands in for the brain-wave headset (ThinkGear packets on a serial port): a raw pseudo-terminal
// linked at LINKPATH. Usage: Headset LINKPATH ATTENTION MEDITATION POORSIGNAL; ends when stdin closes.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

static class Program {
	[DllImport("libc")] static extern int posix_openpt(int flags);
	[DllImport("libc")] static extern int grantpt(int fd);
	[DllImport("libc")] static extern int unlockpt(int fd);
	[DllImport("libc")] static extern IntPtr ptsname(int fd);
	[DllImport("libc")] static extern int open(string path, int flags);
	[DllImport("libc")] static extern int tcgetattr(int fd, byte[] t);
	[DllImport("libc")] static extern void cfmakeraw(byte[] t);
	[DllImport("libc")] static extern int tcsetattr(int fd, int when, byte[] t);
	[DllImport("libc")] static extern nint read(int fd, byte[] b, nint n);
	[DllImport("libc")] static extern nint write(int fd, byte[] b, nint n);

	static void Main(string[] a) {
		int m = posix_openpt(0x102);	// O_RDWR | O_NOCTTY
		if (m < 0 || grantpt(m) < 0 || unlockpt(m) < 0) throw new IOException("no pty");
		string slave = Marshal.PtrToStringAnsi(ptsname(m));
		// Kept open so the pty never hangs up between the game's opens.
		int s = open(slave, 0x102);
		byte[] t = new byte[256];
		tcgetattr(s, t);
		cfmakeraw(t);
		tcsetattr(s, 0, t);
		File.Delete(a[0]);
		File.CreateSymbolicLink(a[0], slave);
		using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => File.Delete(a[0]));
		Console.WriteLine("ready " + slave);
		
		byte[] p = { 0xAA, 0xAA, 6, 2, byte.Parse(a[3]), 4, byte.Parse(a[1]), 5, byte.Parse(a[2]), 0 };
		int sum = 0;
		for (int i = 3; i < 9; i++) sum += p[i];
		p[9] = (byte) ~sum;
		new Thread(() => { while (true) { write(m, p, p.Length); Thread.Sleep(1000); } }) { IsBackground = true }.Start();
		new Thread(() => {
			byte[] b = new byte[1];
			while (read(m, b, 1) == 1) Console.WriteLine("received 0x{0:X2}", b[0]);
		}) { IsBackground = true }.Start();
		Console.In.ReadToEnd();
		File.Delete(a[0]);
	}
}
