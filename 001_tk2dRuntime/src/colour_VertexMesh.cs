/*
 * On Awake, sets this mesh instance's vertex colours to ColourToSet and logs the existing colour
 * count.
 */
using UnityEngine;

public class colour_VertexMesh : MonoBehaviour
{
	public Color ColourToSet;
	
	private void Awake ()
	{
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Debug.Log(name + " vertex colour vertex count " + mesh.colors.Length);
		
		utils.SetVertexColours(mesh, ColourToSet);
	}

}
