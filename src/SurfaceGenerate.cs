/*
 * Builds a block terrain through NetworkServer.Spawn. init tints the four shared materials, turns
 * the inspector offsets into positions, stacks sine-shaped hills of paired block faces, lays a
 * tapering underside, then places a backdrop and random props on the top blocks before parenting
 * everything to this object and rotating it. Every block is instantiated and added to
 * SurfaceBlocks, then styled by ChangeMaterial, which acts on the last list entry, so it must run
 * after each Add and before the next. TopBlocks collects the top-row faces that the backdrop and
 * prop passes build on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SurfaceGenerate : NetworkBehaviour
{
    /// <summary>
    /// Sets the number of underside layers: the bottom loop runs z from 0 down to -fDepth, so
    /// fDepth 3 gives four layers.
    /// </summary>
    public float fDepth;
    public float MaxLength;
    public float MaxHeight;
    /// <summary>
    /// Number of hills across the map; each hill covers MaxLength/Frequency in the column counts.
    /// </summary>
    public float Frequency;

    public GameObject gBlock;
    public bool bBackdrop;
    public GameObject gBackdrop;

    public GameObject gObject1;
    public GameObject gObject2;

    public float fBreakForce;
    float fBlockLength;
    float fBlockHeight;
    float fLength;
    float fAngularBlockLength;
    private float fZflux;
    public List<GameObject> SurfaceBlocks;

    public List<GameObject> TopBlocks;

    /// <summary>
    /// Read once by init as a selector (at most -1, at least 1, or between) and then overwritten
    /// with the computed offset.
    /// </summary>
    public float fXoffset;
    public float fYoffset;
    /// <summary>
    /// Degrees of rotation about the z axis, applied once at the end of init.
    /// </summary>
    public float fYrotation;

    //0-255 Colour Range
    public Color Tone1;
    /// <summary>
    /// Tone2 colours the top materials and Tone1 the bottom ones; the dark variants subtract 0.2
    /// and 0.1 per channel respectively.
    /// </summary>
    public Color Tone2;
    /// <summary>
    /// Guards the parenting and rotation so they happen at most once per component.
    /// </summary>
    private bool bParent;

    /// <summary>
    /// These material assets are recoloured in place by init, so every renderer sharing them shows
    /// the new tint.
    /// </summary>
    public Material Top;
    public Material TopDark;
    public Material Bottom;
    public Material BottomDark;



    public void init ()
    {
        Top.color = Tone2;
        TopDark.color = new Color(Tone2.r - 0.2f, Tone2.g - 0.2f, Tone2.b - 0.2f);

        Bottom.color  = Tone1;
        BottomDark.color = new Color(Tone1.r - 0.1f, Tone1.g - 0.1f, Tone1.b - 0.1f);
        
        // With MaxLength 100 the three cases give -120, -80 and -100. Blocks span about 0 to
        // 2·MaxLength before the offset, so the middle case centres them on x = 0. The field is
        // overwritten, so a second init would read the computed value as a selector.
        if (fXoffset <= -1)
        {
            //left
            fXoffset = -MaxLength - 20;
        }
        else if (fXoffset >= 1)
        {
            //right
            fXoffset = -MaxLength + 20;
        }
        else
        {
            //middle
            fXoffset = -MaxLength;
        }

        // Same selector rule vertically, moving the whole surface 22 units up or down.
        if (fYoffset <= -1)
        {
            //bottom
            fYoffset = -22;
        }
        else if (fYoffset >= 1)
        {
            //top
            fYoffset = 22;
        }
        else
        {
            //middle
            fYoffset = 0;
        }

        SurfaceBlocks = new List<GameObject>();
        TopBlocks = new List<GameObject>();

        float i = 1;
        // Length is read from the block's y scale and height from its z scale; positions below
        // step by twice each value.
        fBlockLength = gBlock.transform.localScale.y;
        fBlockHeight = gBlock.transform.localScale.z;

        //half of map
        fLength = MaxLength / Frequency;

        // Degrees of sine advanced per column so one hill is a 180° half wave: fLength 50 and
        // block length 1 give 50 columns at 3.6° each, peaking at column 25.
        fAngularBlockLength = 180 / (fLength / fBlockLength); //minimum wave form length

        // A column x gets a block in row y when the sine of its angle is at least y divided by the
        // row count.
        for (int y = 1; y <= MaxHeight / fBlockHeight; y++)
        {
            //Top Layer Generation
            for (int x = 1; x <= fLength / (fBlockLength); x++)
            {
                // With 10 rows, a column at 90° (sine 1) fills all ten rows, one at 30° (sine 0.5)
                // fills rows 1 to 5, and columns near 0° or 180° stay empty.
                if (Mathf.Sin((fAngularBlockLength * x / 360) * Mathf.PI * 2) >= y / (MaxHeight / fBlockHeight)) //> 0 check + ==1 thing
                {
                    for (float T = 1; T <= Frequency; T++)
                    {
                        // Simplifies to (T-1)·2·fLength + 2·x·fBlockLength, so each repeat T
                        // shifts the same hill by 2·fLength; fLength 50, block length 1, T 2 and x
                        // 3 give 106.
                        float tempLength = fLength + ((T - 1) * fLength * 2) - (fLength - x * fBlockLength * 2);
                        //Spawn normally when not a crevice block
                        fZflux = ZFlux();
                        // Each cell gets two blocks at the same spot, rotated 270° and 90° about
                        // x, so both faces are built; ZFlux jitters their depth.
                        SurfaceBlocks.Add(Instantiate(gBlock, new Vector3(tempLength + fXoffset, y * (fBlockHeight * 2) + fYoffset, fZflux), Quaternion.Euler(270, 270, 0)));
                        NetworkServer.Spawn(SurfaceBlocks[SurfaceBlocks.Count - 1]);

                        // True for the last two rows, e.g. y 9 and 10 of 10, which take top
                        // materials: the first face dark, the second plain.
                        if (y + 1 >= MaxHeight / fBlockHeight)
                        {
                            //index used by top block add
                            ChangeMaterial(true, true);
                        }
                        else
                        {
                            ChangeMaterial(false,false);
                        }

                        fZflux = ZFlux();
                        SurfaceBlocks.Add(Instantiate(gBlock, new Vector3(tempLength + fXoffset, y * (fBlockHeight * 2) + fYoffset, fZflux), Quaternion.Euler(90, 270, 0)));
                        NetworkServer.Spawn(SurfaceBlocks[SurfaceBlocks.Count - 1]);

                        if (y + 1 >= MaxHeight / fBlockHeight)
                        {
                            //index used by top block add
                            ChangeMaterial(true, false);
                            // Count-2 and Count-1 are the pair just added for this cell, so
                            // TopBlocks holds top-row faces in pairs sharing an x.
                            TopBlocks.Add(SurfaceBlocks[SurfaceBlocks.Count - 2]);
                            TopBlocks.Add(SurfaceBlocks[SurfaceBlocks.Count - 1]);
                        }
                        else
                        {
                            ChangeMaterial(false, false);
                        }


                        //crevice backface generation top layer
                        if (Mathf.Sin((fAngularBlockLength * x / 360) * Mathf.PI * 2) < (y + 1) / (MaxHeight / fBlockHeight))
                        {
                            // Runs only when this cell is the column's highest. If the next column
                            // on the rising side (below 90°) or the previous one on the falling
                            // side (above 90°) reaches the row above, one extra top-material face
                            // closes the step.
                            if (Mathf.Sin(((fAngularBlockLength * x + fAngularBlockLength) / 360) * Mathf.PI * 2) >= (y + 1) / (MaxHeight / fBlockHeight) && x * fAngularBlockLength < (90))
                            {
                                //crevice front
                                fZflux = ZFlux();
                                // Placed one row above the current cell at this column's x;
                                // crevice faces are not added to TopBlocks.
                                SurfaceBlocks.Add(Instantiate(gBlock, new Vector3(tempLength + fXoffset, (y) * fBlockHeight * 2 + fBlockHeight * 2 + fYoffset, fZflux), Quaternion.Euler(270, 270, 180)));
                                NetworkServer.Spawn(SurfaceBlocks[SurfaceBlocks.Count - 1]);
                                ChangeMaterial(true, false);

                            }
                            else if (Mathf.Sin(((fAngularBlockLength * x - fAngularBlockLength) / 360) * Mathf.PI * 2) >= (y + 1) / (MaxHeight / fBlockHeight) && x * fAngularBlockLength > (90))
                            {
                                //crevice back
                                fZflux = ZFlux();
                                SurfaceBlocks.Add(Instantiate(gBlock, new Vector3(tempLength + fXoffset, (y) * fBlockHeight * 2 + fBlockHeight * 2 + fYoffset, fZflux), Quaternion.Euler(270, 270, 0)));
                                NetworkServer.Spawn(SurfaceBlocks[SurfaceBlocks.Count - 1]);
                                ChangeMaterial(true, false);

                            }
                        }
                    } //frequency
                } //overhang method selection
            } //Length
        } //Height

        //Bottom Layer Generation
        i = 1;
        // Each pass is one underside layer; x runs from inset i to floor(MaxLength/fBlockLength) -
        // i, so the layer shrinks from both ends as i grows.
        for (float z = 0; z >= -fDepth; z--)
        {
            for (float x = i; x <= Mathf.Floor(MaxLength / fBlockLength) - i; x++)
            {
                // End columns get a single face, turned 180° about z on the right half; inner
                // columns get the usual pair.
                if (x == i || x == (Mathf.Floor(MaxLength / fBlockLength) - i))
                {
                    if (x <= (MaxLength / fBlockLength / 2))
                    {
                        fZflux = ZFlux();
                        SurfaceBlocks.Add(Instantiate(gBlock, new Vector3((x * fBlockLength * 2) + fXoffset, z * (fBlockHeight * 2) + fYoffset, fZflux), Quaternion.Euler(90, 270, 0)));
                        ChangeMaterial(false, false);

                    }
                    else if ( x > (MaxLength / fBlockLength / 2))
                    {
                        fZflux = ZFlux();
                        SurfaceBlocks.Add(Instantiate(gBlock, new Vector3((x * fBlockLength * 2) + fXoffset, z * (fBlockHeight * 2) + fYoffset, fZflux), Quaternion.Euler(90, 270, 180)));
                        ChangeMaterial(false, false);
                    }
                    NetworkServer.Spawn(SurfaceBlocks[SurfaceBlocks.Count - 1]);
                }
                else
                {
                    fZflux = ZFlux();
                    SurfaceBlocks.Add(Instantiate(gBlock, new Vector3((x * fBlockLength * 2) + fXoffset, z * (fBlockHeight * 2) + fYoffset, fZflux), Quaternion.Euler(90, 270, 0)));
                    ChangeMaterial(false, false);
                    NetworkServer.Spawn(SurfaceBlocks[SurfaceBlocks.Count - 1]);

                    fZflux = ZFlux();
                    SurfaceBlocks.Add(Instantiate(gBlock, new Vector3((x * fBlockLength * 2) + fXoffset, z * (fBlockHeight * 2) + fYoffset, fZflux), Quaternion.Euler(270, 270, 0)));
                    ChangeMaterial(false, false);
                    NetworkServer.Spawn(SurfaceBlocks[SurfaceBlocks.Count - 1]);
                }
            }
           
            // The inset grows per layer by MaxLength/fDepth when that exceeds 1, else by 1:
            // MaxLength 100, fDepth 10 and block length 1 give layer 0 spanning x 1..99 and the
            // next 11..89.
            if ((MaxLength / fDepth) > 1)
            {
                i += (MaxLength / fDepth);
            }
            else
            {
                i += 1;
            }
        } //z

        //buildings spawn on top of generated terrain
        if (bBackdrop && TopBlocks.Count > 0)
        {
            // Picks the middle top block for the backdrop; with no top blocks there is none.
            int TopBlockMiddle = Mathf.RoundToInt((TopBlocks.Count - 1) / 2);

            // (Count-1)/2 is integer division, so 7 top blocks give index 3 and 6 give 2.
            if (TopBlockMiddle > TopBlocks.Count || TopBlockMiddle < 0)
            {
                TopBlockMiddle = 0;
            }

            // Set just above the block's top using its z scale plus 0.01, at depth 3, and parented
            // to that block so it follows the later rotation.
            GameObject spawned = Instantiate(gBackdrop, new Vector3(TopBlocks[TopBlockMiddle].transform.position.x, TopBlocks[TopBlockMiddle].transform.position.y + TopBlocks[TopBlockMiddle].transform.localScale.z + 0.01f, 3), Quaternion.identity);
            NetworkServer.Spawn(spawned);
            spawned.transform.parent = TopBlocks[TopBlockMiddle].transform;
        }


        // Starting at negative infinity lets the first top block always pass the spacing test.
        float LastIndex = float.NegativeInfinity;

        for (int x = 0; x <= TopBlocks.Count - 1; x++)
        {
            // A prop needs more than 3 units of x since the last prop, which also keeps both faces
            // of a same-x pair from getting one. Random.Range(-1, 1) on ints yields -1 or 0, a 50%
            // chance.
            if ((LastIndex + 3) < TopBlocks[x].transform.position.x && Random.Range(-1, 1) >= 0)
            {
                GameObject spawned;

                // Range(0, 10) yields 0..9, so gObject1 is picked 6 times in 10 and gObject2 4
                // times in 10.
                if (Random.Range(0, 10) <= 5)
                {
                    spawned = Instantiate(gObject1, new Vector3(TopBlocks[x].transform.position.x, TopBlocks[x].transform.position.y + TopBlocks[x].transform.localScale.z + 0.01f, -1), Quaternion.identity);
                }
                else
                {
                    spawned = Instantiate(gObject2, new Vector3(TopBlocks[x].transform.position.x, TopBlocks[x].transform.position.y + TopBlocks[x].transform.localScale.z + 0.01f, -1), Quaternion.identity);
                }

                NetworkServer.Spawn(spawned);
                spawned.transform.parent = TopBlocks[x].transform;
                LastIndex = spawned.transform.position.x;
            }
        }


        // The second pass applies the same rule independently for a row of props at depth -3
        // instead of -1.
        LastIndex = float.NegativeInfinity;

        for (int x = 0; x <= TopBlocks.Count - 1; x++)
        {
            if ((LastIndex + 3) < TopBlocks[x].transform.position.x && Random.Range(-1, 1) >= 0)
            {
                GameObject spawned;
                if (Random.Range(0, 10) <= 5)
                {
                    spawned = Instantiate(gObject1, new Vector3(TopBlocks[x].transform.position.x, TopBlocks[x].transform.position.y + TopBlocks[x].transform.localScale.z + 0.01f, -3), Quaternion.identity);
                }
                else
                {
                    spawned = Instantiate(gObject2, new Vector3(TopBlocks[x].transform.position.x, TopBlocks[x].transform.position.y + TopBlocks[x].transform.localScale.z + 0.01f, -3), Quaternion.identity);
                }

                NetworkServer.Spawn(spawned);
                spawned.transform.parent = TopBlocks[x].transform;
                LastIndex = spawned.transform.position.x;
            }
        }

        // Parenting keeps the world positions already set, then the parent turns about z, carrying
        // blocks, backdrop and props with it.
        if (!bParent)
        {
            for (int x = 0; x <= SurfaceBlocks.Count - 1; x++)
            {
                SurfaceBlocks[x].transform.parent = this.gameObject.transform;
            }
            bParent = true;
            this.gameObject.transform.Rotate(new Vector3(0, 0, fYrotation));
        }



    }

    /// <summary>
    /// Random.Range with int arguments excludes the max, so this returns -4 or -3.
    /// </summary>
    float ZFlux()
    {
        return -3 + Random.Range(-1,1);
    }

    //converts custom values to unity values
    float ColConvert(float number)
    {
        // E.g. 51 becomes 0.2.
        return number / 255;
    }

    /// <summary>
    /// Darkens the given tone by 0.1 per channel 4 times in 10 and applies it to the last block's
    /// first child renderer; reading .material gives that renderer its own copy.
    /// </summary>
    void ChangeColour(Color Tone1)
    {
        if (Random.Range(0,10) <= 3)
        {
            Tone1 = new Color(Tone1.r - 0.1f, Tone1.g - 0.1f, Tone1.b - 0.1f);
        }
        SurfaceBlocks[SurfaceBlocks.Count - 1].transform.GetChild(0).gameObject.GetComponent<Renderer>().material.color = Tone1;
    }

    /// <summary>
    /// Styles the most recently added block: its first child's renderer gets the material and its
    /// root MaterialSync receives the material's RGB as a Vector3. Top blocks follow isDark; other
    /// blocks go dark 4 times in 10.
    /// </summary>
    void ChangeMaterial(bool isTop, bool isDark = false)
    {
        if (isTop)
        {
            if (isDark)
            {
                SurfaceBlocks[SurfaceBlocks.Count - 1].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = TopDark;
                SurfaceBlocks[SurfaceBlocks.Count - 1].GetComponent<MaterialSync>().ChangeColour(new Vector3(TopDark.color.r, TopDark.color.g, TopDark.color.b));

            }
            else
            {
                SurfaceBlocks[SurfaceBlocks.Count - 1].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = Top;
                SurfaceBlocks[SurfaceBlocks.Count - 1].GetComponent<MaterialSync>().ChangeColour(new Vector3(Top.color.r, Top.color.g, Top.color.b));
            }
        }
        else
        {
            if (Random.Range(0, 10) <= 3)
            {
                SurfaceBlocks[SurfaceBlocks.Count - 1].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = BottomDark;
                SurfaceBlocks[SurfaceBlocks.Count - 1].GetComponent<MaterialSync>().ChangeColour(new Vector3(BottomDark.color.r, BottomDark.color.g, BottomDark.color.b));
            }
            else
            {
                SurfaceBlocks[SurfaceBlocks.Count - 1].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = Bottom;
                SurfaceBlocks[SurfaceBlocks.Count - 1].GetComponent<MaterialSync>().ChangeColour(new Vector3(Bottom.color.r, Bottom.color.g, Bottom.color.b));
            }
        }

    }
}
