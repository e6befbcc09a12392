/*
 * Accumulates vertex, normal, UV and index lists and turns them into a Unity Mesh. CurveCylinder
 * stacks rings along a straight or bent axis through Ring. Each ring after the first is stitched
 * to the one before it with two triangles per segment, and then CreateMesh builds the result. Ring
 * and CurveCylinder write into the passed builder, but CreateMesh reads this instance's lists, so
 * the returned mesh holds the rings only when p_MeshBuilder is this same builder. Lists are never
 * cleared, so a second call appends to the first mesh's data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class MeshBuilder {
    public List<Vector3> Vertices { get { return m_Vertices; } }

    public List<Vector3> Normals { get { return m_Normals; } }

    public List<Vector2> UVs { get { return m_UVs; } }

    List<Vector3> m_Vertices;
    List<Vector3> m_Normals;
    List<Vector2> m_UVs;
    /// <summary>
    /// Three entries per triangle. There is no public getter, so it is filled only through
    /// AddTriangle.
    /// </summary>
    List<int> m_Indices;

    public MeshBuilder() {
        m_Vertices = new List<Vector3>();
        m_Normals = new List<Vector3>();
        m_UVs = new List<Vector2>();
        m_Indices = new List<int>();
    }

    /// <summary>
    /// The order of the three indices sets the triangle's winding and so which side faces out.
    /// </summary>
    void AddTriangle(int p_Index0, int p_Index1, int p_Index2) {
        m_Indices.Add(p_Index0);
        m_Indices.Add(p_Index1);
        m_Indices.Add(p_Index2);
    }

    /// <summary>
    /// Normals and UVs are attached only when their counts match the vertex count; otherwise the
    /// mesh is built without them.
    /// </summary>
    Mesh CreateMesh() {
            
        Mesh mesh = new Mesh();
        mesh.vertices = m_Vertices.ToArray();
        // Vertices are assigned first because Unity checks triangle indices against the current
        // vertex array.
        mesh.triangles = m_Indices.ToArray();
            
        if(m_Normals.Count == m_Vertices.Count)
            mesh.normals = m_Normals.ToArray();
            
        if(m_UVs.Count == m_Vertices.Count)
            mesh.uv = m_UVs.ToArray();

        mesh.RecalculateBounds();

        return mesh;
    }

    /// <summary>
    /// Adds a ring in the XY plane, starting at +y and turning toward +x. It emits p_SegmentCount +
    /// 1 vertices: the last sits on the first's position with u = 1, so the texture wraps without a
    /// seam jump. Normals are the unit directions, not scaled by radius.
    /// </summary>
    void Ring(MeshBuilder p_MeshBuilder, int p_SegmentCount, Vector3 p_Centre, float p_Radius, float v, bool p_BuildTriangles) {
        float _AngleStep = ((2.0f * Mathf.PI) / p_SegmentCount);

        for(int i = 0; i <= p_SegmentCount; i++) {
            float _CurrentAngle = _AngleStep * i;

            Vector3 _Direction = Vector3.zero;
            _Direction.y = Mathf.Cos( _CurrentAngle );
            _Direction.x = Mathf.Sin( _CurrentAngle );

            p_MeshBuilder.Vertices.Add( p_Centre + (_Direction * p_Radius) );
            p_MeshBuilder.Normals.Add( _Direction );
                
            p_MeshBuilder.UVs.Add( new Vector2( (float)i / (float)p_SegmentCount, v ) );

            // The matching vertex of the previous ring is exactly p_SegmentCount + 1 entries back.
            // With 4 segments, the second ring's i = 1 vertex is index 6, giving _Index1 5,
            // _Index2 1 and _Index3 0, and triangles (6,1,5) and (1,0,5).
            if(i > 0) {
                if(p_BuildTriangles) {
                    int _CurrentIndex = p_MeshBuilder.Vertices.Count - 1;
                    int _IndexOffset = p_SegmentCount + 1;

                    int _Index0 = _CurrentIndex;
                    int _Index1 = _CurrentIndex - 1;
                    int _Index2 = _CurrentIndex - _IndexOffset;
                    int _Index3 = _CurrentIndex - _IndexOffset - 1;

                    p_MeshBuilder.AddTriangle( _Index0, _Index2, _Index1 );
                    p_MeshBuilder.AddTriangle( _Index2, _Index3, _Index1 );
                }
            }
        }
    }

    /// <summary>
    /// Same as the overload above, but the circle lies in the XZ plane (starting at +x toward +z).
    /// Each direction, and so each normal, is rotated by p_Rotation before the centre offset.
    /// </summary>
    void Ring(MeshBuilder p_MeshBuilder, int p_SegmentCount, Vector3 p_Centre, float p_Radius, float v, bool p_BuildTriangles, Quaternion p_Rotation) {
        float _AngleStep = ((2.0f * Mathf.PI) / p_SegmentCount);

        for(int i = 0; i <= p_SegmentCount; i++) {
            float _CurrentAngle = _AngleStep * i;

            Vector3 _Direction = Vector3.zero;
            _Direction.x = Mathf.Cos( _CurrentAngle );
            _Direction.z = Mathf.Sin( _CurrentAngle );
            _Direction = p_Rotation * _Direction;


            p_MeshBuilder.Vertices.Add( p_Centre + (_Direction * p_Radius) );
            p_MeshBuilder.Normals.Add( _Direction );
                
            p_MeshBuilder.UVs.Add( new Vector2( (float)i / (float)p_SegmentCount, v ) );

            if(i > 0) {
                if(p_BuildTriangles) {
                    int _CurrentIndex = p_MeshBuilder.Vertices.Count - 1;
                    int _IndexOffset = p_SegmentCount + 1;

                    int _Index0 = _CurrentIndex;
                    int _Index1 = _CurrentIndex - 1;
                    int _Index2 = _CurrentIndex - _IndexOffset;
                    int _Index3 = _CurrentIndex - _IndexOffset - 1;

                    p_MeshBuilder.AddTriangle( _Index0, _Index2, _Index1 );
                    p_MeshBuilder.AddTriangle( _Index2, _Index3, _Index1 );
                }
            }
        }
    }

    /// <summary>
    /// A bend of zero or less builds a straight tube along +z, with rings spaced p_Height /
    /// p_HeightSegmentCount apart. Otherwise the rings follow a circular arc in the XY plane.
    /// </summary>
    public Mesh CurveCylinder(MeshBuilder p_MeshBuilder, float p_Radius, float p_Height, float p_BendAngle, int p_RadialSegmentCount, int p_HeightSegmentCount) {
        // Prevent divide by zero result later
        if (p_BendAngle <= 0)
        {
            // -- Height Segments --
            float _SegmentHeight = (p_Height / p_HeightSegmentCount);

            // Builds p_HeightSegmentCount + 1 rings with v running 0 to 1. The first ring builds
            // no triangles because there is no ring before it.
            for(int i = 0; i <= p_HeightSegmentCount; ++i)
            {
                Vector3 _Centre = Vector3.forward * _SegmentHeight * i;
                float v = (float)i / (float)p_HeightSegmentCount;

                // Add Outer Ring
                Ring(p_MeshBuilder, p_RadialSegmentCount, _Centre, p_Radius, v, i > 0);
            }
                
        } else {
            // -- Height Segments --
            float _BendRadians = p_BendAngle * Mathf.Deg2Rad;
            // The arc radius makes the arc length equal p_Height. For example, height 2 and bend
            // 90° give 1.571 rad and a radius of about 1.273; with 4 segments each step is about
            // 0.393 rad.
            float _ArcRadius = p_Height / _BendRadians;
            float _RadiansStep = _BendRadians / p_HeightSegmentCount;

            Vector3 _ArcCentre = new Vector3(_ArcRadius, 0, 0);

            for(int i = 0; i <= p_HeightSegmentCount; ++i)
            {
                Vector3 _Centre = Vector3.zero;
                // Centres lie on a circle of radius _ArcRadius; subtracting _ArcCentre moves the
                // angle-0 centre (R,0,0) to the origin. Rotating each XZ ring about z by the same
                // angle keeps it perpendicular to the arc's tangent.
                _Centre.x = Mathf.Cos( _RadiansStep * i );
                _Centre.y = Mathf.Sin( _RadiansStep * i );

                float _CurrentAngle = (_RadiansStep * i) * Mathf.Rad2Deg;
                Quaternion _Rotation = Quaternion.Euler(0, 0, _CurrentAngle);

                _Centre *= _ArcRadius;
                _Centre -= _ArcCentre;
                    
                float v = (float)i / (float)p_HeightSegmentCount;

                // Add Outer Ring
                Ring(p_MeshBuilder, p_RadialSegmentCount, _Centre, p_Radius, v, i > 0, _Rotation);
            }
        }
        // Builds from this instance's lists, not from p_MeshBuilder's.
        return CreateMesh();
    }
}
