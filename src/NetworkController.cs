/*
 * Handles joining, hosting and synchronised level changes for Unity's legacy networking, answering
 * request messages that other scripts broadcast. A level request buffers a LoadLevel RPC to every
 * peer. Each peer then pauses messaging, sets the level prefix, loads the level, waits, resumes
 * and broadcasts OnNetworkLoadedLevel. lastLevelPrefix carries the prefix from one load to the
 * next.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
[AddComponentMenu("Network/Global Controller")]
public class NetworkController : MonoBehaviour {

    private int lastLevelPrefix = 0;
    
    private string status = string.Empty;

	public virtual void OnRequestServerConnect (string host) {
	
		Network.useNat = false;
		Network.Connect(host, 25000);
	
	}
	
	public virtual void OnRequestLevelLoad (string level) {
	
		// Clearing buffered RPCs in groups 0 and 1 first stops the buffer from replaying earlier
		// level loads to late joiners ahead of this one.
		Network.RemoveRPCsInGroup(0);
        Network.RemoveRPCsInGroup(1);

		// Each request sends the stored prefix plus one, so after prefix 0 the peers load with 1,
		// and the next request sends 2.
		networkView.RPC("LoadLevel", RPCMode.AllBuffered, level, lastLevelPrefix + 1);
		
	}
	
	public virtual void OnRequestServerStart (string gameName) {
	
		Network.useNat = !Network.HavePublicAddress();
		Network.InitializeServer(32, 25000);
		MasterServer.RegisterHost("NeuroBoyDeathmatch", "DALRINOR", gameName);
	
	    Debug.Log("Testing");
	}
	
	public virtual void OnFailedToConnect (NetworkConnectionError error) {
	
		status = "Unable to connect to the server.";
        
	}
	
	public virtual void OnPlayerDisconnected (NetworkPlayer player) {
        Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
    }
    
    public virtual void OnConnectedToServer () {
    	foreach (GameObject targetObject in FindObjectsOfType(typeof(GameObject)))
    		targetObject.SendMessage("OnNetworkLoadedLevel",SendMessageOptions.DontRequireReceiver);
    }

	[RPC]
	public virtual IEnumerator LoadLevel (string level, int levelPrefix) {
	
		PreLoadSetup(levelPrefix);
	
		Application.LoadLevel(level);

        // Two empty frames give the newly loaded level time to take effect before messages resume.
        yield return null;
        yield return null;

        PostLoadSetup();
		
	}

    private void PreLoadSetup (int levelPrefix) {
    
        lastLevelPrefix = levelPrefix;
        
        Network.SetSendingEnabled(0, false);   
        Network.isMessageQueueRunning = false;

        Network.SetLevelPrefix(levelPrefix);
	
    }
    
    private void PostLoadSetup () {
    
        Network.isMessageQueueRunning = true;
        Network.SetSendingEnabled(0, true);
        
        foreach (GameObject targetObject in FindObjectsOfType(typeof(GameObject)))
			targetObject.SendMessage("OnNetworkLoadedLevel",SendMessageOptions.DontRequireReceiver);
    
    }

	public virtual void OnApplicationQuit () {
	
		if (Network.isServer) {
			 
			Network.Disconnect();
			MasterServer.UnregisterHost();
			
		}
	
	}

	public virtual void Main () {	}

}
