/*
 * Holds an inspector-assigned array of materials for other scripts to use.
 */
using UnityEngine;

public class MaterialRepos : MonoBehaviour
{
    public Material[] materials;
}
