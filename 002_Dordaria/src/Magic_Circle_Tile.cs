using UnityEngine;

/// <summary>
/// An empty component with no behaviour of its own.
/// </summary>
public class Magic_Circle_Tile : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
