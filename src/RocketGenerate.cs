/*
 * Builds a fixed pattern of triangle pieces when the object starts and keeps them under this
 * object. Start measures the triangle prefab's world scale and places fourteen copies at z = -3 in
 * three rows, each row two heights lower than the one above. The copies sit one or three lengths
 * to either side of (fStartX, fStartY), and some pairs share a spot but differ in rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class RocketGenerate : MonoBehaviour
{

    public GameObject gTriangle;
    List<GameObject> Triangles;
    private float fTriangleHeight;
    private float fTriangleLength;

    private float fStartX;
    private float fStartY;

    void Start()
    {
        // Spacing follows the prefab's lossyScale: z gives the row height and y gives the
        // horizontal step.
        fTriangleHeight = gTriangle.transform.lossyScale.z;
        fTriangleLength = gTriangle.transform.lossyScale.y;

        Triangles = new List<GameObject>();
        // Top row: two triangles one length to either side of the start point, turned 90 and 270
        // about Y.
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX - fTriangleLength, fStartY, -3f), Quaternion.Euler(270, 90, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX + fTriangleLength, fStartY, -3f), Quaternion.Euler(270, 270, 0)));

        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX - fTriangleLength * 3f, fStartY - fTriangleHeight * 2f, -3f), Quaternion.Euler(270, 90, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX - fTriangleLength, fStartY - fTriangleHeight * 2f, -3f), Quaternion.Euler(90, 270, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX - fTriangleLength, fStartY - fTriangleHeight * 2f, -3f), Quaternion.Euler(270, 270, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX + fTriangleLength * 3f, fStartY - fTriangleHeight * 2f, -3f), Quaternion.Euler(270, 270, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX + fTriangleLength, fStartY - fTriangleHeight * 2f, -3f), Quaternion.Euler(90, 270, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX + fTriangleLength, fStartY - fTriangleHeight * 2f, -3f), Quaternion.Euler(270, 270, 0)));

        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX - fTriangleLength * 3f, fStartY - fTriangleHeight * 4f, -3f), Quaternion.Euler(90, 270, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX - fTriangleLength, fStartY - fTriangleHeight * 4f, -3f), Quaternion.Euler(90, 270, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX - fTriangleLength, fStartY - fTriangleHeight * 4f, -3f), Quaternion.Euler(270, 270, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX + fTriangleLength * 3f, fStartY - fTriangleHeight * 4f, -3f), Quaternion.Euler(90, 90, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX + fTriangleLength, fStartY - fTriangleHeight * 4f, -3f), Quaternion.Euler(90, 270, 0)));
        Triangles.Add(Instantiate(gTriangle, new Vector3(fStartX + fTriangleLength, fStartY - fTriangleHeight * 4f, -3f), Quaternion.Euler(270, 270, 0)));

        for (int i = 0; i <= Triangles.Count - 1; i++)
        {
            // Setting transform.parent keeps each triangle's world position and rotation, so
            // afterwards the whole layout moves with this object.
            Triangles[i].gameObject.transform.parent = gameObject.transform;
        }
    }
}
