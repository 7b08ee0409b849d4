/// <summary>
/// Plain record of one spawned surface: its object, its SurfaceGenerate, its Y rotation and the
/// bases on it. A new record starts unoccupied, with team owner -1 and an empty base list.
/// </summary>
public class Surface : UnityEngine.MonoBehaviour
{

    public Surface(UnityEngine.GameObject obj, SurfaceGenerate sg, float rotation)
    {
        this.surfaceObj = obj;
        this.surfaceGen = sg;
        this.rotation = rotation;
        this.occupied = false;
        this.teamOwner = -1;
        this.bases = new System.Collections.Generic.List<UnityEngine.GameObject>();
    }
    public UnityEngine.GameObject surfaceObj { get; set; }
    public SurfaceGenerate surfaceGen { get; set; }
    public float rotation { get; set; }
    public bool occupied { get; set; }
    public int teamOwner { get; set; }
    public System.Collections.Generic.List<UnityEngine.GameObject> bases { get; set; }

}
