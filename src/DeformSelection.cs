/*
 * Drapes this object's mesh over the active terrain each frame, keeping each original vertex's x
 * and z and replacing its y with the terrain height beneath it. The first mesh vertices are cached
 * once, so later frames never build on already deformed heights.
 */
using UnityEngine;

[System.Serializable]
public class DeformSelection : MonoBehaviour {
	
	private Vector3[] baseVertices;
	private bool createdMarkers = false;
	
	public void LateUpdate() {
		MeshFilter mf = (MeshFilter) GetComponent(typeof(MeshFilter));
		Mesh mesh = mf.mesh;
		if (baseVertices == null) baseVertices = mesh.vertices;
		Vector3[] vertices = new Vector3[baseVertices.Length];
		
		
		if (renderer.enabled) {
			float yInit = transform.position.y;
			for (int i = 0; i < vertices.Length; i++) {
				Vector3 v = baseVertices[i];
				Vector3 pos = transform.position;
				Vector3 sample = new Vector3(v.x * transform.localScale.x + pos.x, 0,
											 v.z * transform.localScale.z + pos.z);
				// Height is taken relative to the object's world y and divided by its y scale to
				// land in local space, then raised by 0.045.
				v.y = (Terrain.activeTerrain.SampleHeight(sample) - yInit)/ transform.localScale.y + 0.045f;
				vertices[i] = v;
			}
			mesh.vertices = vertices;
		}
	}
}
