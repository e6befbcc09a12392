/*
 * Builds one cylinder mesh object between two transforms. CreateCable places a new Cable
 * GameObject at point A, optionally under a parent, and fills it with a CurveCylinder mesh whose
 * length is the distance from A to B. It then rotates the object so its forward axis faces point
 * B. The points, radius, radial segment count and material are only read when CreateCable runs, so
 * they can be set through the properties after construction.
 */
using UnityEngine;
using System;

public class CableBuilder
{
    private Transform m_PointA;
    private Transform m_PointB;
    private Material m_Material;

    private float m_CableLength;

    private int m_CableSegmentCount;

    private MeshBuilder m_MeshBuilder;

    /// <summary>
    /// Default cable thickness and number of sides around the cylinder; callers may override both
    /// before CreateCable.
    /// </summary>
    private float m_Radius = 0.1f;
    private int m_RadialSegmentCount = 8;

    private GameObject m_Parent;

    //Constructor
    public CableBuilder(Transform p_PointA, Transform p_PointB)
    {
        PointA = p_PointA;
        PointB = p_PointB;
    }

    public CableBuilder(Transform p_PointA, Transform p_PointB, Material p_Material)
    {

        PointA = p_PointA;
        PointB = p_PointB;
        Material = p_Material;
    }

    public CableBuilder(GameObject p_Parent, Transform p_PointA, Transform p_PointB, Material p_Material)
    {

        PointA = p_PointA;
        PointB = p_PointB;
        Material = p_Material;
        m_Parent = p_Parent;
    }


    #region Property

    public Transform PointA
    {
        set
        {
            m_PointA = value;
        }
        get
        {
            return m_PointA;
        }
    }
    public Transform PointB
    {
        set
        {
            m_PointB = value;
        }
        get
        {
            return m_PointB;
        }
    }
    public float Radius
    {
        set
        {
            m_Radius = value;
        }
        get
        {
            return m_Radius;
        }
    }
    public int RadialSegmentCount
    {
        set
        {
            m_RadialSegmentCount = value;
        }
        get
        {
            return m_RadialSegmentCount;
        }
    }
    public Material Material
    {
        set
        {
            m_Material = value;
        }
        get
        {
            return m_Material;
        }
    }

    #endregion

    /* -------------------------------------------------------------
     * @breif               Generate Cable 
     * ------------------------------------------------------------- */
    public void CreateCable()
    {
        // With either point missing no object is made, so the caller gets no cable and only a log
        // line.
        if (PointA == null || PointB == null)
        {
            Debug.Log("CABLE: CAN NOT FIND POINTS");
            return;
        }

        //                ↑
        //                ●                   ↑
        //                +                   Y
        //                +                   |
        //                ●   --P.Dis-->      ●→ X
        //                ↓                  ↙
        //                                 Z

        m_MeshBuilder = new MeshBuilder();
        m_CableLength = Vector3.Distance(PointA.position, PointB.position);
        // Convert.ToInt32 rounds to the nearest whole number and sends halves to the even
        // neighbour, so 2.5 gives 2 and 3.5 gives 4.
        m_CableSegmentCount = System.Convert.ToInt32(m_CableLength);
        Vector3 relativePos = new Vector3(
            PointB.position.x - PointA.position.x,
            PointB.position.y - PointA.position.y,
            PointB.position.z - PointA.position.z);
        // LookRotation turns the object's +Z axis toward B; for A at (0,0,0) and B at (0,0,5) it
        // gives the identity rotation.
        Quaternion rotation = Quaternion.LookRotation(relativePos);
        Vector3 pos = new Vector3(PointA.position.x, PointA.position.y, PointA.position.z);
        GameObject cableObject = new GameObject("Cable");
        if (m_Parent != null)
        {
            // The world position is set after parenting, so the cable starts at point A whatever
            // the parent's transform is.
            cableObject.transform.parent = m_Parent.transform;
        }
        cableObject.transform.position = pos;
        cableObject.AddComponent<MeshRenderer>();
        cableObject.AddComponent<MeshFilter>();
        MeshFilter meshFilter = cableObject.GetComponent<MeshFilter>();
        if (Material != null)
        {
            MeshRenderer meshRenderer = cableObject.GetComponent<MeshRenderer>();
            meshRenderer.material = Material;
        }
        else
        {
            // Without a material the cable object and mesh are still created, just with no
            // material assigned here.
            Debug.LogError("Cannot find material for cable");
        }
        // The mesh lives in the object's local space, so the rotation set afterwards turns it
        // along with the object toward B.
        Mesh mesh = m_MeshBuilder.CurveCylinder(m_MeshBuilder, Radius, m_CableLength, 0, RadialSegmentCount, 1);
        meshFilter.mesh = mesh;
        cableObject.transform.rotation = rotation;
    }

    /// <summary>
    /// Straight-line distance between the two world positions, the same result as Vector3.Distance;
    /// for example (0,0,0) and (3,4,0) give 5.
    /// </summary>
    private float Distance(Transform p_PointA, Transform p_PointB)
    {
        return Mathf.Sqrt(Mathf.Pow(p_PointB.position.x - p_PointA.position.x, 2) +
            Mathf.Pow(p_PointB.position.y - p_PointA.position.y, 2) +
            Mathf.Pow(p_PointB.position.z - p_PointA.position.z, 2));
    }


}
