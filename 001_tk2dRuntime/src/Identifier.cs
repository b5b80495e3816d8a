/*
 * Derives an object's key from the level name plus its lowercased, space-free position string.
 */
using UnityEngine;

public class Identifier : MonoBehaviour {

    string id;

    void Awake()
    {
        id = Application.loadedLevelName + gameObject.transform.position.ToString().ToLower().Replace(" ", string.Empty);
    }

    public string Id { get { return id; } }
	
}
