// Stand-in for the Mapbox Unity SDK: tiles, mesh data and layer visualizers as used; no tile is ever fetched.
using System.Collections.Generic;
using Mapbox.Map;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.VectorTile.Geometry;
using UnityEngine;

namespace Mapbox.Map
{
    public class VectorTileLayer { }
}

namespace Mapbox.VectorTile.Geometry
{
    public struct Point2d<T>
    {
        public T X;
        public T Y;

        public Point2d(T x, T y)
        {
            X = x;
            Y = y;
        }
    }
}

namespace Mapbox.VectorTile.ExtensionMethods
{
    public static class VectorTileFeatureExtensions { }
}

namespace Mapbox.Unity.Utilities
{
    /// <summary>
    /// Empty in this stub, unlike the Mapbox SDK's Conversions, which holds helpers for converting
    /// between latitude/longitude and world positions.
    /// </summary>
    public static class Conversions { }
}

namespace Mapbox.Examples
{
    /// <summary>
    /// An empty component in this stub, unlike the SDK example it imitates, which spawns marker
    /// prefabs at configured locations on the map.
    /// </summary>
    public class SpawnOnMap : MonoBehaviour { }
}

namespace Mapbox.Unity.MeshGeneration.Data
{
    public class UnityTile : MonoBehaviour
    {
        public const float TILE_SCALE = 4096f;
        public const int SideLayerId = 1;
        public const string SideLayerName = "side";
    }

    public class MeshData
    {
        public List<Vector3> Vertices = new List<Vector3>();
        public List<Vector2> UV = new List<Vector2>();
        public List<int> Triangles = new List<int>();
        public List<Vector3> Normals = new List<Vector3>();
    }

    public class VectorFeatureUnity
    {
        public readonly List<List<Point2d<float>>> Points;
        public readonly UnityTile Tile;
        public readonly int LayerId;

        public VectorFeatureUnity(List<List<Point2d<float>>> points, UnityTile tile, int layerId)
        {
            Points = points;
            Tile = tile;
            LayerId = layerId;
        }
    }
}

namespace Mapbox.Unity.Map
{
    public abstract class LayerVisualizerBase : ScriptableObject
    {
        public virtual void Create(VectorTileLayer layer, UnityTile tile) { }

        protected List<List<Point2d<float>>> CacheGeometryForUnity(MeshData mesh)
        {
            var ring = new List<Point2d<float>>();
            foreach (var v in mesh.Vertices)
            {
                ring.Add(new Point2d<float>(v.x, v.z));
            }
            return new List<List<Point2d<float>>> { ring };
        }

        protected GameObject CreateGameObject(VectorFeatureUnity feature, UnityTile tile, string name, int layer)
        {
            var go = new GameObject(name);
            go.layer = layer;
            go.transform.SetParent(tile.transform, false);
            return go;
        }
    }
}
