using UnityEngine;

/// <summary>
/// Empty component; its Start and Update do nothing.
/// </summary>
public class Gyrotest : MonoBehaviour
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
