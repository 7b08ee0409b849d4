/*
 * Keeps a list of Surface entries and finds the first one whose bases contain a given object,
 * returning its index or -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SurfaceManager
{
    public SurfaceManager()
    {
        surfaces = new List<Surface>();
    }
    public List<Surface> surfaces { get; set; }

    public int baseSurfaceLocation(GameObject baseObj)
    {
        for (int i = 0; i<surfaces.Count; i++)
        {
            if (surfaces[i].bases.Contains(baseObj))
            {
                return i;
            }
        }
        return -1;
    }
}
