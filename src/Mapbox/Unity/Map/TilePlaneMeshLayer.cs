using Mapbox.Map;
using Mapbox.Unity.MeshGeneration.Data;
using System.Collections.Generic;
using UnityEngine;
using Mapbox.VectorTile.Geometry;
using Mapbox.Unity.Utilities;

namespace Mapbox.Unity.Map
{
    /// <summary>
    /// This is a very basic skirt implementaion, should be merged with <see cref="TerrainHeightApplicator"/>.
    /// Eventually needs to be generalized for other use cases. To support other terrain implementations.
    /// Needs specific resources atm.
    /// </summary>
    class TilePlaneMeshLayer : LayerVisualizerBase
    {
        /// <summary>
        /// Built once in the constructor and passed to every Create call, so all side features
        /// start from this same rectangle.
        /// </summary>
        MeshData _tileScaledRect;

        public TilePlaneMeshLayer()
        {
            _tileScaledRect = CreateTileAlteringUnityTileScaleRect();
        }

        public override void Create(VectorTileLayer layer, UnityTile tile)
        {
            base.Create(layer, tile);

            //Add side terrain
            //Currently only supports cases where the height layer is a terrain-rgb terrain of 256x256 px in size (but not the case for side)and scales to [0-Height * HeightMultiplier]
            VectorFeatureUnity feature = new VectorFeatureUnity(CacheGeometryForUnity(_tileScaledRect), tile, UnityTile.SideLayerId);
            CreateGameObject(feature, tile, UnityTile.SideLayerName, 1);
        }

        /// <summary>
        /// Create a new mesh with scale unity should use a tile depending
        /// on zoom level, latitude, and rendering scale.
        /// Since we do not want extruded tiles to overlap one another,
        /// the uv does not change at all and the width and height remain at 4096x4096
        /// This lets the texture for the terrain use normalized image data
        /// and allows seamless map tiles at multiple zoom levels.
        /// </summary>
        /// <returns></returns>
        MeshData CreateTileAlteringUnityTileScaleRect()
        {
            // alias for readability. 
            const float w = UnityTile.TILE_SCALE;
            // create mesh for one tile
            var md = new MeshData();
            // tile scale is used as the upper coordinates so scale will be correct
            // locationing will *not* be oddly scaled.
            md.Vertices = new List<Vector3> { new Vector3(0.0f, 0.0f, 0.0f), new Vector3(w, 0.0f, 0.0f), new Vector3(w, 0.0f, w), new Vector3(0.0f, 0.0f, w) };
            // by dividing the UV by two, the tile will be extended by its width and height in all directions
            md.UV = new List<Vector2> { new Vector2(0.0f, 0.0f), new Vector2(w / 2, 0.0f), new Vector2(w / 2, w / 2), new Vector2(0.0f, w / 2) };
            // Two triangles sharing the 0-2 diagonal cover the square; reordering the indices
            // flips which side of the quad faces the camera.
            md.Triangles = new List<int> { 0, 1, 2, 0, 2, 3 };
            // Every normal points straight up (+Y), so the whole plane is lit as flat ground.
            md.Normals = new List<Vector3> { new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 0f) };
            return md;
        }
    }
}
