using UnityEngine;

public class ShowcaseRotate : MonoBehaviour
{
    [SerializeField]
    public bool bRotate;

    // Update is called once per frame
    void Update()
    {
        if (bRotate == true)
        {
            // Spins 40 degrees per second about the local z axis.
            transform.Rotate(new Vector3(0, 0, 40) * Time.deltaTime);
        }
    }
}
