// Stand-in for Unity 4's legacy networking: one peer a process. A server listens on a loopback TCP port and reports
// connections that come and go; a client tries TCP; RPCs run here on this peer when the mode includes it.
// The master server is a file in the temp folder, so the processes on this machine see each other's games.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, AlreadyConnectedToServer = 16, CreateSocketOrThreadFailure = -1 }

	public struct NetworkPlayer
	{
		internal int index;
		internal string address;
		public NetworkPlayer(int index, string address) { this.index = index; this.address = address; }
		public string ipAddress => address ?? "127.0.0.1";
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer p && p.index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkMessageInfo { public NetworkPlayer sender; public double timestamp; public NetworkView networkView; }

	public class NetworkView : Behaviour
	{
		public NetworkPlayer owner = new NetworkPlayer(-1, null);
		public int group;
		public bool isMine => owner == Network.player;

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			// Nothing travels over the sockets. Others and OthersBuffered run nowhere, Server runs
			// here only when this peer is the server, and All or AllBuffered run here at once.
			// Unity also delivers the call to the other peers.
			if (mode == RPCMode.Others || mode == RPCMode.OthersBuffered || mode == RPCMode.Server && !Network.isServer) return;
			Run(name, args);
		}
		/// <summary>
		/// A targeted call runs only when the target is this peer and is never sent anywhere,
		/// unlike Unity, which delivers it to that player.
		/// </summary>
		public void RPC(string name, NetworkPlayer target, params object[] args) { if (target == Network.player) Run(name, args); }

		void Run(string name, object[] args)
		{
			foreach (var c in gameObject.components.OfType<MonoBehaviour>().ToArray())
			{
				var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.IsDefined(typeof(RPC), true) && x.GetParameters().Length == args.Length);
				if (m == null) continue;
				var result = m.Invoke(c, args);
				if (result is System.Collections.IEnumerator routine) c.StartCoroutine(routine);
				return;
			}
			Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
		}
	}

	public class Network
	{
		static int peer = -1, nextPlayer = 1, port;
		static TcpListener listener;
		static TcpClient client;
		static Dictionary<Socket, NetworkPlayer> connections = new Dictionary<Socket, NetworkPlayer>();
		static string pendingConnect;
		static int pendingFrames;

		public static bool useNat, isMessageQueueRunning = true;
		public static NetworkPlayer player => new NetworkPlayer(peer, "127.0.0.1");
		public static bool isServer => peer == 0;
		public static bool isClient => peer > 0;
		internal static int listenPort => port;
		/// <summary>
		/// Always false here, whatever the machine's address, unlike Unity, which checks it.
		/// </summary>
		public static bool HavePublicAddress() { return false; }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort)
		{
			Disconnect();
			try { listener = new TcpListener(IPAddress.Loopback, listenPort); listener.Start(); }
			catch (SocketException e) { Debug.LogError("Failed to initialize network interface: " + e.Message); listener = null; return NetworkConnectionError.CreateSocketOrThreadFailure; }
			peer = 0; port = listenPort; nextPlayer = 1;
			World.SendToAll("OnServerInitialized", player);
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string host, int remotePort)
		{
			Disconnect();
			client = new TcpClient();
			// Blocks for up to two seconds and returns NoError even when the attempt fails;
			// scripts hear the outcome three frames later through Poll. Unity's Connect returns at
			// once and reports the outcome when it is known.
			try { pendingConnect = client.ConnectAsync(host, remotePort).Wait(2000) && client.Connected ? "OnConnectedToServer" : "OnFailedToConnect"; }
			catch (Exception) { pendingConnect = "OnFailedToConnect"; }
			pendingFrames = 3;
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			listener?.Stop(); listener = null;
			foreach (var s in connections.Keys) s.Close();
			connections.Clear();
			client?.Close(); client = null; pendingConnect = null;
			if (peer == 0) MasterServer.UnregisterHost();
			peer = -1;
		}

		// Each frame: connections that came or went, and the outcome of a connect.
		internal static void Poll()
		{
			if (pendingConnect != null && --pendingFrames <= 0)
			{
				var message = pendingConnect;
				pendingConnect = null;
				// Every client becomes peer 1, so two clients share one player index, unlike
				// Unity, where the server gives each client its own.
				if (message == "OnConnectedToServer") { peer = 1; World.SendToAll(message); }
				else { client?.Close(); client = null; World.SendToAll(message, NetworkConnectionError.ConnectionFailed); }
			}
			while (listener != null && listener.Pending())
			{
				var s = listener.AcceptSocket();
				var p = new NetworkPlayer(nextPlayer++, ((IPEndPoint)s.RemoteEndPoint).Address.ToString());
				connections[s] = p;
				World.SendToAll("OnPlayerConnected", p);
			}
			foreach (var s in connections.Keys.ToArray())
				if (s.Poll(0, SelectMode.SelectRead) && s.Available == 0)
				{
					var p = connections[s];
					connections.Remove(s); s.Close();
					World.SendToAll("OnPlayerDisconnected", p);
				}
		}

		/// <summary>
		/// Makes only the local copy; Unity also creates it on the other peers.
		/// </summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			var copy = Object.Instantiate(prefab, position, rotation);
			var go = copy as GameObject ?? ((Component)copy).gameObject;
			foreach (NetworkView v in go.transform.GetComponentsInChildren(typeof(NetworkView))) { v.owner = player; v.group = group; }
			World.Send(new[] { go }, "OnNetworkInstantiate", new NetworkMessageInfo { sender = player, networkView = go.networkView }, SendMessageOptions.DontRequireReceiver);
			return copy;
		}
		public static void Destroy(GameObject go) { Object.Destroy(go); }
		/// <summary>
		/// These six do nothing here. In Unity they remove buffered RPCs, destroy a player's
		/// network objects, switch sending for a group and set the level prefix.
		/// </summary>
		public static void RemoveRPCs(NetworkPlayer p) { }
		public static void RemoveRPCs(NetworkPlayer p, int group) { }
		public static void RemoveRPCsInGroup(int group) { }
		public static void DestroyPlayerObjects(NetworkPlayer p) { }
		public static void SetSendingEnabled(int group, bool enabled) { }
		public static void SetLevelPrefix(int prefix) { }
	}

	public class HostData
	{
		public string gameType, gameName, comment;
		public int connectedPlayers, playerLimit, port;
		public string[] ip;
	}

	public class MasterServer
	{
		internal static string file = Path.Combine(Path.GetTempPath(), "unity-standin-masterserver.txt");
		static HostData[] hosts = new HostData[0];
		static int pid = Environment.ProcessId;

		static string[] Lines()
		{
			if (!File.Exists(file)) return new string[0];
			return File.ReadAllLines(file).Where(l => Alive(int.Parse(l.Split('\t')[0]))).ToArray();
		}
		static bool Alive(int id) { try { return !System.Diagnostics.Process.GetProcessById(id).HasExited; } catch (ArgumentException) { return false; } }

		public static void RegisterHost(string gameTypeName, string gameName, string comment = "")
		{
			var others = Lines().Where(l => l.Split('\t')[0] != pid.ToString());
			File.WriteAllLines(file, others.Append(string.Join("\t", pid, gameTypeName, gameName, comment, Network.listenPort)));
		}
		public static void UnregisterHost()
		{
			if (File.Exists(file)) File.WriteAllLines(file, Lines().Where(l => l.Split('\t')[0] != pid.ToString()));
		}
		public static void RequestHostList(string gameTypeName)
		{
			// Fills the list at once from the shared file, with fixed player counts and a loopback
			// address. Unity fetches the list from the master server and reports real counts.
			hosts = Lines().Select(l => l.Split('\t')).Where(f => f[1] == gameTypeName)
				.Select(f => new HostData { gameType = f[1], gameName = f[2], comment = f[3], port = int.Parse(f[4]), connectedPlayers = 1, playerLimit = 32, ip = new[] { "127.0.0.1" } }).ToArray();
		}
		public static HostData[] PollHostList() { return hosts; }
		public static void ClearHostList() { hosts = new HostData[0]; }
	}
}
