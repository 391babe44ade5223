using UnityEngine;

/// <summary>
/// MonoBehaviour with empty Start and Update methods.
/// </summary>
public class SymbolStripEnhancer : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	
	}
    
	// Update is called once per frame
	void Update ()
    {
	
	}
}
