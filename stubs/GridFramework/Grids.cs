// Stand-in for Grid Framework's GFGrid, GFRectGrid, GFPolarGrid and GridPlane (real grid maths).
using System;
using UnityEngine;

namespace GridFramework
{
    public enum GridPlane { YZ, XZ, XY }
}

public abstract class GFGrid : MonoBehaviour
{
    public Vector3 size = new Vector3(2, 0, 1);
    public abstract Vector3 AlignVector3(Vector3 pos, Vector3 scale);
    public Vector3 AlignVector3(Vector3 pos) => AlignVector3(pos, Vector3.one);
}

public class GFRectGrid : GFGrid
{
    public Vector3 spacing = Vector3.one;

    // An object an odd number of cells wide (scale / spacing, at least 1) sits on a cell centre, an even one on grid lines.
    public override Vector3 AlignVector3(Vector3 pos, Vector3 scale)
    {
        var g = Quaternion.Inverse(transform.rotation) * (pos - transform.position);
        for (int i = 0; i < 3; i++)
        {
            float c = g[i] / spacing[i], cells = Math.Max(1, Mathf.Round(scale[i] / spacing[i]));
            g[i] = (cells % 2 == 1 ? (float)Math.Floor(c) + 0.5f : Mathf.Round(c)) * spacing[i];
        }
        return transform.position + transform.rotation * g;
    }
}

// Grid coordinates: radius in units of `radius`, angle in sectors, height in units of `depth`;
// axes by plane: XY (r=x, a=y, h=z), XZ (r=x, a=z, h=y), YZ (r=z, a=y, h=x).
public class GFPolarGrid : GFGrid
{
    public float radius = 1;
    public int sectors = 8;
    public float depth = 1;
    public int smoothness = 5;
    public GridFramework.GridPlane gridPlane = GridFramework.GridPlane.XY;

    int[] Axes => gridPlane switch
    {
        GridFramework.GridPlane.XY => new[] { 0, 1, 2 },
        GridFramework.GridPlane.XZ => new[] { 0, 2, 1 },
        _ => new[] { 2, 1, 0 },
    };

    // in-plane axes (cos, sin) and normal of the local frame
    int[] Frame => gridPlane switch
    {
        GridFramework.GridPlane.XY => new[] { 0, 1, 2 },
        GridFramework.GridPlane.XZ => new[] { 0, 2, 1 },
        _ => new[] { 1, 2, 0 },
    };

    public Vector3 GridToWorld(Vector3 g)
    {
        int[] a = Axes, f = Frame;
        double r = g[a[0]] * radius, phi = g[a[1]] * 2 * Math.PI / sectors;
        var local = Vector3.zero;
        local[f[0]] = (float)(r * Math.Cos(phi));
        local[f[1]] = (float)(r * Math.Sin(phi));
        local[f[2]] = g[a[2]] * depth;
        return transform.position + transform.rotation * local;
    }

    Vector3 WorldToGrid(Vector3 world)
    {
        int[] a = Axes, f = Frame;
        var local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
        double phi = Math.Atan2(local[f[1]], local[f[0]]);
        if (phi < 0) phi += 2 * Math.PI;
        var g = Vector3.zero;
        g[a[0]] = (float)Math.Sqrt(local[f[0]] * local[f[0]] + local[f[1]] * local[f[1]]) / radius;
        g[a[1]] = (float)(phi * sectors / (2 * Math.PI));
        g[a[2]] = local[f[2]] / depth;
        return g;
    }

    // Snaps to the nearest ring, sector line and layer (scale does not matter for a polar grid).
    public override Vector3 AlignVector3(Vector3 pos, Vector3 scale)
    {
        var g = WorldToGrid(pos);
        return GridToWorld(new Vector3(Mathf.Round(g.x), Mathf.Round(g.y), Mathf.Round(g.z)));
    }
}
