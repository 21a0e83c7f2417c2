/*
 * Builds a sparse point map of the terrain around the player ship and draws it as particles. Each
 * frame Update casts a random ray from the ship and passes the hit to AttemptMapPoint, which drops
 * points within 8 units of an existing one and files the rest into 200-unit grid cells keyed by
 * GetCellIDForPos. The master client streams the cells to each other player once, nearest first,
 * through SendMappingInfo and the ReceiveMappingInfo RPC. AddSaveData and ReadSaveData store the
 * same points as a count followed by vectors. Update also rotates and scales the map transforms
 * and now and then rebuilds the particle array from cells near the ship.
 */
using Photon;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PLAbyssMap : PLMonoBehaviour
{
    /// <summary>
    /// Packs the rounded cell coordinates into one key: z in bits 32–47, x in bits 16–31, y in bits
    /// 0–15. For example (450, 90, -30) rounds to cell (2, 0, 0), so the key is 2 &lt;&lt; 16 =
    /// 131072.
    /// </summary>
    private ulong GetCellIDForPos(Vector3 pos)
    {
        short num = (short)Mathf.RoundToInt(pos.x / 200f);
        short num2 = (short)Mathf.RoundToInt(pos.y / 200f);
        short num3 = (short)Mathf.RoundToInt(pos.z / 200f);
        ulong num4 = (ulong)num;
        ulong num5 = (ulong)num2;
        ulong num6 = (ulong)num3;
        // A negative short sign-extends when cast to ulong, so it is masked to 16 bits to keep it
        // from spilling into the other fields; -1 becomes 0xFFFF.
        num4 &= 65535UL;
        num5 &= 65535UL;
        return (num6 & 65535UL) << 32 | num4 << 16 | num5;
    }

    public bool GetRotationMode_AlignWithPS()
    {
        return this.RotationMode_AlignWithWorld;
    }

    /// <summary>
    /// The master sends the map to every non-master player already present when the map starts.
    /// AlreadySyncedPlayers is shared with OnPhotonPlayerConnected, so a player who appears in both
    /// places is sent the map only once.
    /// </summary>
    private void Start()
    {
        this.OriginalLocalPosition = base.transform.localPosition;
        this.OriginalLocalRotation = this.MapRotator.localRotation;
        if (PhotonNetwork.isMasterClient && PLServer.Instance != null)
        {
            foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
            {
                if (plplayer != null && plplayer.GetPhotonPlayer() != null && !plplayer.GetPhotonPlayer().IsMasterClient && !this.AlreadySyncedPlayers.Contains(plplayer.GetPhotonPlayer()))
                {
                    this.AlreadySyncedPlayers.Add(plplayer.GetPhotonPlayer());
                    base.StartCoroutine(this.SendMappingInfo(plplayer.GetPhotonPlayer()));
                }
            }
        }
    }

    public void ToggleRotationMode_AlignWithPS()
    {
        this.RotationMode_AlignWithWorld = !this.RotationMode_AlignWithWorld;
    }

    /// <summary>
    /// The total count is written first because ReadSaveData needs it to know how many vectors
    /// follow. Points are written in dictionary order, and reading sorts them back into cells by
    /// position.
    /// </summary>
    public void AddSaveData(BinaryWriter bw)
    {
        int num = 0;
        foreach (KeyValuePair<ulong, PLAbyssMap.AbyssGridCell> keyValuePair in this.m_AbyssGridCells)
        {
            num += keyValuePair.Value.Points.Count;
        }
        bw.Write(num);
        foreach (KeyValuePair<ulong, PLAbyssMap.AbyssGridCell> keyValuePair2 in this.m_AbyssGridCells)
        {
            foreach (Vector3 value in keyValuePair2.Value.Points)
            {
                bw.Write(value);
            }
        }
    }

    /// <summary>
    /// This must match the AddSaveData layout: one Int32 count and then that many vectors.
    /// </summary>
    public void ReadSaveData(BinaryReader reader)
    {
        int num = reader.ReadInt32();
        for (int i = 0; i < num; i++)
        {
            this.AddPointFromBinaryReader(reader);
        }
    }

    [PunRPC]
    public void ReceiveMappingInfo(byte[] positionDataGroup)
    {
        // A chunk carries no count, so vectors are read until the stream ends. If the bytes are
        // malformed, the exception is logged and any points already added are kept.
        try
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(positionDataGroup));
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                this.AddPointFromBinaryReader(reader);
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("Exception in ReceiveMappingInfo:" + ex.Message);
        }
    }

    /// <summary>
    /// Unlike AttemptMapPoint, this does not check spacing, so saved or received points are stored
    /// exactly as given.
    /// </summary>
    private void AddPointFromBinaryReader(BinaryReader reader)
    {
        Vector3 vector = reader.ReadVector3();
        ulong cellIDForPos = this.GetCellIDForPos(vector);
        PLAbyssMap.AbyssGridCell abyssGridCell = null;
        if (this.m_AbyssGridCells.ContainsKey(cellIDForPos))
        {
            abyssGridCell = this.m_AbyssGridCells[cellIDForPos];
        }
        if (abyssGridCell == null)
        {
            abyssGridCell = new PLAbyssMap.AbyssGridCell();
            abyssGridCell.Bounds = this.GetGridCellBoundsForPoint(vector);
            this.m_AbyssGridCells.Add(cellIDForPos, abyssGridCell);
        }
        abyssGridCell.Points.Add(vector);
    }

    /// <summary>
    /// Covers players who join after Start has run. It is master-only and runs once per player
    /// through AlreadySyncedPlayers.
    /// </summary>
    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient && !player.IsMasterClient && !this.AlreadySyncedPlayers.Contains(player))
        {
            this.AlreadySyncedPlayers.Add(player);
            base.StartCoroutine(this.SendMappingInfo(player));
        }
    }

    /// <summary>
    /// The short first delay runs before the cells are read. Points are then sent in chunks of up
    /// to 16, with 0.1 seconds between RPCs.
    /// </summary>
    private System.Collections.IEnumerator SendMappingInfo(PhotonPlayer player)
    {
        yield return new WaitForSeconds(0.3f);
        List<byte[]> list = new List<byte[]>();
        int num = 16;
        int num2 = 0;
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(memoryStream);
        List<PLAbyssMap.AbyssGridCell> list2 = new List<PLAbyssMap.AbyssGridCell>();
        foreach (KeyValuePair<ulong, PLAbyssMap.AbyssGridCell> keyValuePair in this.m_AbyssGridCells)
        {
            list2.Add(keyValuePair.Value);
        }
        // Sorting cells by the squared distance from each cell centre to the ship exterior makes
        // the receiver get the terrain nearest the ship first.
        list2.Sort((PLAbyssMap.AbyssGridCell a, PLAbyssMap.AbyssGridCell b) => (a.Bounds.center - PLAbyssShipInfo.Instance.Exterior.transform.position).sqrMagnitude.CompareTo((b.Bounds.center - PLAbyssShipInfo.Instance.Exterior.transform.position).sqrMagnitude));
        foreach (PLAbyssMap.AbyssGridCell abyssGridCell in list2)
        {
            foreach (Vector3 value in abyssGridCell.Points)
            {
                writer.Write(value);
                num2++;
                // When a batch reaches 16 points, it is closed into its own byte array. For
                // example, 40 points give chunks of 16, 16 and 8.
                if (num2 >= num)
                {
                    num2 = 0;
                    writer.Close();
                    list.Add(memoryStream.ToArray());
                    memoryStream.Close();
                    memoryStream = new MemoryStream();
                    writer = new BinaryWriter(memoryStream);
                }
            }
        }
        // Flushes the partial last batch. When the total is an exact multiple of 16, num2 is 0
        // here, so no empty chunk is sent.
        if (num2 > 0)
        {
            writer.Close();
            list.Add(memoryStream.ToArray());
            memoryStream.Close();
        }
        foreach (byte[] array in list)
        {
            this.photonView.RPC("ReceiveMappingInfo", player, new object[]
            {
                array
            });
            yield return new WaitForSeconds(0.1f);
        }
        yield break;
    }

    public void LastMinuteUpdate()
    {
        if (this.ShowOnScreen)
        {
            // In on-screen mode the compass is placed 2.5 units in front of the camera, at 30% of
            // the screen width and 70% of its height.
            this.MapCompass.position = PLCameraSystem.GetACamera().ScreenToWorldPoint(new Vector3((float)Screen.width * 0.3f, (float)Screen.height * 0.7f, 2.5f));
            return;
        }
        this.MapCompass.localPosition = new Vector3(1f, 1f, 0f);
    }

    private void Update()
    {
        if (PLAbyssShipInfo.Instance == null)
        {
            return;
        }
        PLAbyssShipInfo instance = PLAbyssShipInfo.Instance;
        // Captured from the first frame the ship exists. While it is still zero it is taken again
        // each frame.
        if (this.OriginalShipPosition == Vector3.zero)
        {
            this.OriginalShipPosition = instance.Exterior.transform.position;
        }
        if (this.ShowOnScreen)
        {
            // The spin axes add to CameraRotation only while the map is on screen. Opening the tab
            // menu ends on-screen mode.
            this.CameraRotation.x = this.CameraRotation.x - PLInput.Instance.GetAxis(PLInputBase.EInputActionName.spin_ccw, false);
            this.CameraRotation.y = this.CameraRotation.y + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.spin_cw, false);
            if (PLTabMenu.Instance.TabMenuActive)
            {
                this.ShowOnScreen = false;
            }
        }
        this.Lifetime += Time.deltaTime;
        RaycastHit raycastHit;
        // After 7 seconds, each frame casts one ray from the ship in a random direction against
        // layer mask 1, up to 1800 units. Any hit is offered to the map.
        if (this.Lifetime > 7f && Physics.Raycast(new Ray(instance.Exterior.transform.position, Random.onUnitSphere), out raycastHit, 1800f, 1))
        {
            this.AttemptMapPoint(raycastHit.point);
        }
        // Eases the uniform scale toward TargetScale, using the x component as the current scale.
        this.MapRotator.localScale = Mathf.Lerp(this.MapRotator.localScale.x, this.TargetScale, Time.deltaTime * 4f) * Vector3.one;
        // Yaws the root toward the viewer's eye, keeping only the yaw angle.
        this.PlayerAlignedRoot.localRotation = Quaternion.Euler(0f, Quaternion.LookRotation((PLCameraSystem.GetCenterEyeAnchor().position - base.transform.position).normalized).eulerAngles.y, 0f);
        if (this.RotationMode_AlignWithWorld)
        {
            // The blend moves toward 1 for world alignment or 0 for ship alignment at about 5 per
            // second, so switching modes turns the map smoothly.
            this.RotationMode_AlphaBlend = Mathf.Lerp(this.RotationMode_AlphaBlend, 1f, Time.deltaTime * 5f);
        }
        else
        {
            this.RotationMode_AlphaBlend = Mathf.Lerp(this.RotationMode_AlphaBlend, 0f, Time.deltaTime * 5f);
        }
        // Free look runs only while orbit or freelook is held together with lookatme. The mouse
        // sensitivity option maps 0..1 to a multiplier of 0.1..5.
        if ((PLInput.Instance.GetButton(PLInputBase.EInputActionName.orbit_camera) || PLInput.Instance.GetButton(PLInputBase.EInputActionName.freelook_camera)) && PLInput.Instance.GetButton(PLInputBase.EInputActionName.lookatme))
        {
            float num = Mathf.Lerp(0.1f, 5f, PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("MouseSensitivity_Foot"));
            float num2 = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.spin_cw, false) * -num + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.analog_yaw, false) * PLInput.Instance.JoystickSensitivity(true);
            float num3 = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.spin_ccw, false) * num + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.analog_pitch, false) * PLInput.Instance.JoystickSensitivity(true);
            // When the eye faces away from world forward, the pitch is flipped so that dragging
            // still tilts the map the expected way.
            if (Vector3.Dot(PLCameraSystem.GetCenterEyeAnchor().forward, Vector3.forward) < 0f)
            {
                num3 *= -1f;
            }
            this.FreeLookRotationOffsetX += num2 * num;
            this.FreeLookRotationOffsetY += num3 * num;
        }
        else
        {
            // When the buttons are released, the offsets decay back toward 0.
            this.FreeLookRotationOffsetX = Mathf.Lerp(this.FreeLookRotationOffsetX, 0f, Time.deltaTime * 5f);
            this.FreeLookRotationOffsetY = Mathf.Lerp(this.FreeLookRotationOffsetY, 0f, Time.deltaTime * 5f);
        }
        // With blend 1 and no free look, PSTransform takes the ship rotation and MapRotator
        // becomes identity, so the map stays world-aligned. With blend 0, PSTransform is identity
        // and MapRotator is the inverse ship rotation, so the map turns with the ship.
        this.PSTransform.localRotation = Quaternion.Euler(this.FreeLookRotationOffsetY, this.FreeLookRotationOffsetX, 0f) * Quaternion.Lerp(Quaternion.identity, instance.Exterior.transform.rotation, this.RotationMode_AlphaBlend);
        this.MapRotator.localRotation = this.PSTransform.localRotation * Quaternion.Inverse(instance.Exterior.transform.rotation);
        if (this.RotationMode_AlignWithWorld)
        {
            this.MapCompass.localRotation = Quaternion.Euler(this.FreeLookRotationOffsetY, this.FreeLookRotationOffsetX, 0f);
        }
        else
        {
            this.MapCompass.localRotation = this.MapRotator.localRotation;
        }
        // Offsets the scaled map by the ship's scaled position so the ship sits at the map origin.
        // MapScale 0.001 turns 1000 world units into 1.
        this.MapPosition2.localPosition = -instance.Exterior.transform.position * this.MapScale;
        // The particle array is rebuilt on about 1% of frames, or at once when the scale has
        // drifted more than 0.05 from the last rebuild.
        if (Random.value < 0.01f || Mathf.Abs(this.LastDisplayed_LocalScale - this.MapRotator.localScale.x) > 0.05f)
        {
            this.LastDisplayed_LocalScale = this.MapRotator.localScale.x;
            this.MainPS.GetComponent<ParticleSystemRenderer>().sharedMaterial.SetVector("_ObjectRoot", this.PSTransform.position);
            // Squared display radius. At scale 2 the radius is 1400 units, so cells whose centres
            // are within 1400 of the ship are drawn.
            float num4 = Mathf.Pow(2800f / this.MapRotator.localScale.x, 2f);
            int num5 = 0;
            foreach (PLAbyssMap.AbyssGridCell abyssGridCell in this.m_AbyssGridCells.Values)
            {
                num5 += abyssGridCell.Points.Count;
            }
            // The array is sized for every point, but only the first num6 entries are filled and
            // passed to SetParticles.
            ParticleSystem.Particle[] array = new ParticleSystem.Particle[num5];
            int num6 = 0;
            int num7 = 0;
            using (Dictionary<ulong, PLAbyssMap.AbyssGridCell>.Enumerator enumerator2 = this.m_AbyssGridCells.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    KeyValuePair<ulong, PLAbyssMap.AbyssGridCell> keyValuePair = enumerator2.Current;
                    if (Vector3.SqrMagnitude(instance.Exterior.transform.position - keyValuePair.Value.Bounds.center) < num4)
                    {
                        foreach (Vector3 position in keyValuePair.Value.Points)
                        {
                            bool flag;
                            // Smaller scales thin the points: below 0.3 every 4th point is kept,
                            // below 0.4 every 3rd, below 0.5 every 2nd. num7 counts across all
                            // nearby cells, so the pattern carries over from one cell to the next.
                            if (this.LastDisplayed_LocalScale < 0.3f)
                            {
                                flag = (num7 % 4 == 0);
                            }
                            else if (this.LastDisplayed_LocalScale < 0.4f)
                            {
                                flag = (num7 % 3 == 0);
                            }
                            else if (this.LastDisplayed_LocalScale < 0.5f)
                            {
                                flag = (num7 % 2 == 0);
                            }
                            else
                            {
                                flag = true;
                            }
                            if (flag)
                            {
                                array[num6].position = position * this.MapScale;
                                array[num6].color = new Color(0.5f, 0.5f, 1f);
                                array[num6].size = 0.01f;
                                // The 10-second lifetime keeps the particles alive between the
                                // infrequent rebuilds.
                                array[num6].remainingLifetime = 10f;
                                num6++;
                            }
                            num7++;
                        }
                    }
                }
            }
            this.MainPS.SetParticles(array, num6);
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    /// <summary>
    /// Uses the same rounding as GetCellIDForPos, so the bounds match the keyed cell. A point at x
    /// 450 gets centre 400, spanning 300 to 500.
    /// </summary>
    private Bounds GetGridCellBoundsForPoint(Vector3 point)
    {
        float x = Mathf.Round(point.x / 200f) * 200f;
        float y = Mathf.Round(point.y / 200f) * 200f;
        float z = Mathf.Round(point.z / 200f) * 200f;
        return new Bounds(new Vector3(x, y, z), new Vector3(200f, 200f, 200f));
    }

    /// <summary>
    /// A point is rejected if any stored point lies within 8 units of it. Otherwise it is added to
    /// its cell, and the cell is created on first use.
    /// </summary>
    public void AttemptMapPoint(Vector3 newPoint)
    {
        ulong cellIDForPos = this.GetCellIDForPos(newPoint);
        PLAbyssMap.AbyssGridCell abyssGridCell = null;
        float num = 8f;
        // Only cells whose bounds intersect a 12-unit box around the new point are scanned, which
        // keeps the distance test to nearby cells.
        Bounds bounds = new Bounds(newPoint, Vector3.one * num * 1.5f);
        foreach (KeyValuePair<ulong, PLAbyssMap.AbyssGridCell> keyValuePair in this.m_AbyssGridCells)
        {
            if (keyValuePair.Value.Bounds.Intersects(bounds))
            {
                foreach (Vector3 b in keyValuePair.Value.Points)
                {
                    // This compares squared distances with 64. A stored point 7 units away blocks
                    // the new one; one 9 units away does not.
                    if (Vector3.SqrMagnitude(b - newPoint) < num * num)
                    {
                        return;
                    }
                }
            }
        }
        if (this.m_AbyssGridCells.ContainsKey(cellIDForPos))
        {
            abyssGridCell = this.m_AbyssGridCells[cellIDForPos];
        }
        if (abyssGridCell == null)
        {
            abyssGridCell = new PLAbyssMap.AbyssGridCell();
            abyssGridCell.Bounds = this.GetGridCellBoundsForPoint(newPoint);
            this.m_AbyssGridCells.Add(cellIDForPos, abyssGridCell);
        }
        abyssGridCell.Points.Add(newPoint);
    }

    public ParticleSystem MainPS;

    public Transform MapRotator;

    public Transform MapPosition;

    public Transform MapPosition2;

    public Transform PlayerAlignedRoot;

    public Transform MapCompass;

    public bool ShowOnScreen;

    public Vector3 CameraRotation;

    /// <summary>
    /// Records which players have had the map streamed to them, so each is sent it once.
    /// </summary>
    private List<PhotonPlayer> AlreadySyncedPlayers = new List<PhotonPlayer>();

    private bool RotationMode_AlignWithWorld = true;

    private float RotationMode_AlphaBlend = 1f;

    /// <summary>
    /// World-to-map factor for both the particle positions and the ship offset.
    /// </summary>
    private float MapScale = 0.001f;

    /// <summary>
    /// Starts at -1 so the first Update differs by more than 0.05 and forces a rebuild.
    /// </summary>
    private float LastDisplayed_LocalScale = -1f;

    public Transform PSTransform;

    private Vector3 OriginalLocalPosition;

    private Quaternion OriginalLocalRotation;

    private float FreeLookRotationOffsetX;

    private float FreeLookRotationOffsetY;

    public float TargetScale = 2f;

    private Vector3 OriginalShipPosition;

    private float Lifetime;

    /// <summary>
    /// Stores the grid cells by packed cell key. Each cell holds its own points and its 200-unit
    /// bounds.
    /// </summary>
    private Dictionary<ulong, PLAbyssMap.AbyssGridCell> m_AbyssGridCells = new Dictionary<ulong, PLAbyssMap.AbyssGridCell>();

    private Dictionary<ulong, List<PLAbyssMap.AbyssGridCell>> CachedCellIDToNeighborCells_StandardSearch = new Dictionary<ulong, List<PLAbyssMap.AbyssGridCell>>();

    private const float GridCellSize = 200f;

    public class AbyssGridCell
    {
        public List<Vector3> Points = new List<Vector3>();

        public Bounds Bounds;
    }
}
