/*
 * Moves the object on a circle of radius fRadius in the XY plane, keeping its z, at fSpeed turns
 * per second, starting from (0, fRadius).
 */
using UnityEngine;

public class CircularOrbit : MonoBehaviour
{
    private float x, y;
    public float fRadius;
    public float fSpeed;

    // Update is called once per frame
    void Update()
    {
        x += (fSpeed) * Time.deltaTime;
        y += (fSpeed) * Time.deltaTime;
        transform.position = new Vector3(Mathf.Sin(x * Mathf.PI * 2) * fRadius, Mathf.Cos(y * Mathf.PI * 2) * fRadius, transform.position.z);
        // Sin and Cos repeat every 1 in x, so subtracting 360 leaves the position unchanged.
        if (x >= 360f)
        {
            x -= 360f;
        }
        if (y >= 360f)
        {
            y -= 360f;
        }
    }
}
