using System.Collections.Generic;
using System.IO.Ports;
using UnityEngine;

[System.Serializable]
public class ConnectionController : MonoBehaviour {
	
	public enum DisconnectStatuses { RequestedByUser, ConnectionLost }
	
	// Real seconds a port may go without a valid packet, as the device keeps the real clock.
	public float timeout = 3f;
	
	DataController data;
	SerialPort port;
	Queue<string> ports;	// Ports still to try; null when no scan runs
	bool connected;
	float heard;	// Real time of the port's opening or its last valid packet
	List<byte> buffer = new List<byte>();
	
	public void Awake() {
		data = (DataController) GetComponent(typeof(DataController));
	}
	
	public void Update() {
		if (port == null) {
			if (ports != null) NextPort();
			return;
		}
		try {
			while (port.BytesToRead > 0) buffer.Add((byte) port.ReadByte());
		} catch (System.Exception e) {
			Debug.Log(e.Message);
			heard = -timeout;
		}
		if (ParsePackets()) {
			heard = Time.realtimeSinceStartup;
			if (!connected) {
				connected = true;
				ports = null;
				GameHelper.SendMessageToAll("OnHeadsetConnected", port.PortName);
			}
		} else if (Time.realtimeSinceStartup - heard >= timeout) {
			if (!connected) NextPort();
			else {
				ClosePort();
				GameHelper.SendMessageToAll("OnHeadsetDisconnected", DisconnectStatuses.ConnectionLost);
			}
		}
	}
	
	void Scan(string portName, bool all) {
		// A scan while connected would drop a working headset, so it is ignored.
		if (data.IsHeadsetInitialized) return;
		ClosePort();
		GameHelper.SendMessageToAll("OnPortScanStarted");
		if (portName == "DemoMode") {
			ports = null;
			GameHelper.SendMessageToAll("OnHeadsetConnected", portName);
			return;
		}
		// The first port is tried in the next Update, so a failure never answers inside the request.
		ports = new Queue<string>();
		if (!string.IsNullOrEmpty(portName) && portName != @"\\.\COM") ports.Enqueue(portName);
		if (all) foreach (string name in SerialPort.GetPortNames()) if (name != portName) ports.Enqueue(name);
	}
	
	void NextPort() {
		ClosePort();
		while (ports.Count > 0) {
			string name = ports.Dequeue();
			GameHelper.SendMessageToAll("OnPortQueryStarted", name);
			try {
				port = new SerialPort(name, 57600);
				port.Open();
				heard = Time.realtimeSinceStartup;
				return;
			} catch (System.Exception e) {
				Debug.Log(e.Message);
				port = null;
			}
		}
		ports = null;
		GameHelper.SendMessageToAll("OnPortScanFailed");
	}
	
	void ClosePort() {
		if (port != null) port.Close();
		port = null;
		connected = false;
		buffer.Clear();
	}
	
	/// <summary>
	/// Reads whole packets from the buffer into headsetData; true when one was valid.
	/// </summary>
	bool ParsePackets() {
		bool valid = false;
		while (buffer.Count >= 3) {
			int length = buffer[2];
			if (buffer[0] != 0xAA || buffer[1] != 0xAA || length >= 170) {
				buffer.RemoveAt(0);
				continue;
			}
			if (buffer.Count < length + 4) break;
			int sum = 0;
			for (int i = 3; i < length + 3; i++) sum += buffer[i];
			if ((~sum & 0xFF) == buffer[length + 3]) {
				valid = true;
				for (int i = 3; i < length + 2; i += 2) {
					int code = buffer[i], value = buffer[i + 1];
					// Codes from 0x80 carry a length byte and that many bytes.
					if (code >= 0x80) i += value;
					else if (code == 0x02) data.headsetData.poorSignalValue = value;
					else if (code == 0x04) data.headsetData.attention = value;
					else if (code == 0x05) data.headsetData.meditation = value;
				}
			}
			buffer.RemoveRange(0, length + 4);
		}
		return valid;
	}
	
	// Events
	public void OnRequestPortScan(string portName) {
		Scan(portName, true);
	}
	
	public void OnRequestPortQuery(string portName) {
		Scan(portName, false);
	}
	
	public void OnRequestPortQueryCancel() {
		if (ports != null) NextPort();
	}
	
	public void OnRequestPortScanTerminate() {
		if (ports == null) return;
		ports = null;
		ClosePort();
	}
	
	public void OnRequestHeadsetDisconnect(DisconnectStatuses status) {
		ports = null;
		ClosePort();
		GameHelper.SendMessageToAll("OnHeadsetDisconnected", status);
	}
	
	public void OnTransmitByte(byte value) {
		if (port != null) port.Write(new byte[] { value }, 0, 1);
	}
	
	public void OnApplicationQuit() {
		ClosePort();
	}
	
	public void OnDestroy() {
		ClosePort();
	}
}
