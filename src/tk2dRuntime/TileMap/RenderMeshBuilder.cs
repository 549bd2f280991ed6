/*
 * Builds tk2d tile map chunk meshes. Build visits each chunk of each non-empty layer, skips
 * unchanged chunks on incremental builds, clears the old mesh and calls BuildForChunk.
 * BuildForChunk emits each tile's sprite geometry with its flip and rotation flags and a colour
 * per vertex, groups indices by material into submeshes, and assigns the mesh to the chunk's
 * MeshFilter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	public static class RenderMeshBuilder
	{
		public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, ColorChunk colorChunk, bool useColor, bool skipPrefabs, int baseX, int baseY)
		{
			List<Vector3> meshVertices = new List<Vector3>();
			List<Color> meshColors = new List<Color>();
			List<Vector2> meshUvs = new List<Vector2>();

			int[] spriteIds = chunk.spriteIds;
			Vector3 tileSize = tileMap.data.tileSize;
			int spriteCount = tileMap.SpriteCollectionInst.spriteDefinitions.Length;
			Object[] tilePrefabs = tileMap.data.tilePrefabs;

			tk2dSpriteDefinition firstSprite = tileMap.SpriteCollectionInst.FirstValidDefinition;
			bool buildNormals = firstSprite != null && firstSprite.normals != null && firstSprite.normals.Length > 0;

			// Used for every vertex whenever corner colours are not interpolated; white unless
			// colours are requested and a ColorChannel exists.
			Color32 clearColor = (useColor && tileMap.ColorChannel != null) ? tileMap.ColorChannel.clearColor : Color.white;

			// no colors available for this chunk
			if (colorChunk == null || colorChunk.colors.Length == 0)
				useColor = false;

			int xStart, xEnd, xStep, yStart, yEnd, yStep;
			// Traversal direction comes from the sort method, and a step may be negative, hence
			// the != loop tests; the direction decides the order in which triangles are appended.
			BuilderUtil.GetLoopOrder(tileMap.data.sortMethod, tileMap.partitionSizeX, tileMap.partitionSizeY,
				out xStart, out xEnd, out xStep, out yStart, out yEnd, out yStep);

			float xOffsetMult = 0.0f;
			float yOffsetMult = 0.0f;
			tileMap.data.GetTileOffset(out xOffsetMult, out yOffsetMult);

			List<int>[] meshIndices = new List<int>[tileMap.SpriteCollectionInst.materials.Length];
			for (int materialIndex = 0; materialIndex < meshIndices.Length; ++materialIndex)
				meshIndices[materialIndex] = new List<int>();

			// Colours sit on tile corners, so the colour grid is one column wider than the tiles;
			// with partitionSizeX 32 the stride is 33, and tile (2,1) reads corners 35, 36, 68 and
			// 69.
			int colorChunkSize = tileMap.partitionSizeX + 1;
			for (int y = yStart; y != yEnd; y += yStep)
			{
				// Rows whose absolute index baseY + y is odd are shifted by xOffsetMult tile
				// widths; even rows are not shifted.
				float xOffset = ((baseY + y) & 1) * xOffsetMult;
				for (int x = xStart; x != xEnd; x += xStep)
				{
					// Tiles are stored row-major with partitionSizeX tiles per row; each raw value
					// carries the sprite index plus flip and rotation flags.
					int rawTile = spriteIds[y * tileMap.partitionSizeX + x];
					int tile = BuilderUtil.GetTileFromRawTile(rawTile);
					bool flipH = BuilderUtil.IsRawTileFlagSet(rawTile, tk2dTileFlags.FlipX);
					bool flipV = BuilderUtil.IsRawTileFlagSet(rawTile, tk2dTileFlags.FlipY);
					bool rot90 = BuilderUtil.IsRawTileFlagSet(rawTile, tk2dTileFlags.Rot90);

					Vector3 currentPos = new Vector3(tileSize.x * (x + xOffset), tileSize.y * y, 0);

					// Out-of-range sprite indices produce no geometry, and outside edit mode
					// neither do tiles that have a prefab.
					if (tile < 0 || tile >= spriteCount)
						continue;

					if (skipPrefabs && tilePrefabs[tile])
						continue;

					tk2dSpriteDefinition sprite = tileMap.SpriteCollectionInst.spriteDefinitions[tile];

					int baseVertex = meshVertices.Count;
					for (int v = 0; v < sprite.positions.Length; ++v)
					{
						Vector3 flippedPos = BuilderUtil.ApplySpriteVertexTileFlags(tileMap, sprite, sprite.positions[v], flipH, flipV, rot90);

						if (useColor)
						{
							Color tileColorx0y0 = colorChunk.colors[y * colorChunkSize + x];
							Color tileColorx1y0 = colorChunk.colors[y * colorChunkSize + x + 1];
							Color tileColorx0y1 = colorChunk.colors[(y + 1) * colorChunkSize + x];
							Color tileColorx1y1 = colorChunk.colors[(y + 1) * colorChunkSize + (x + 1)];

							// Offsetting from untrimmedBoundsData[0] and adding half a tile maps
							// the vertex into 0..tileSize, which gives the bilinear weights; a
							// vertex at that reference point gets weights 0.5, 0.5 and the mean of
							// the four corners.
							Vector3 centeredSpriteVertex = flippedPos - sprite.untrimmedBoundsData[0];
							Vector3 alignedSpriteVertex = centeredSpriteVertex + tileMap.data.tileSize * 0.5f;
							float tileColorX = Mathf.Clamp01(alignedSpriteVertex.x / tileMap.data.tileSize.x);
							float tileColorY = Mathf.Clamp01(alignedSpriteVertex.y / tileMap.data.tileSize.y);

							Color color = Color.Lerp(
								Color.Lerp(tileColorx0y0, tileColorx1y0, tileColorX),
								Color.Lerp(tileColorx0y1, tileColorx1y1, tileColorX),
								tileColorY);
							meshColors.Add(color);
						}
						else
						{
							meshColors.Add(clearColor);
						}

						meshVertices.Add(currentPos + flippedPos);
						meshUvs.Add(sprite.uvs[v]);
					}

					// a single flip reverses the winding order
					bool reverseIndices = false;
					if (flipH) reverseIndices = !reverseIndices;
					if (flipV) reverseIndices = !reverseIndices;

					List<int> indices = meshIndices[sprite.materialId];
					for (int index = 0; index < sprite.indices.Length; ++index)
					{
						int sourceIndex = reverseIndices ? (sprite.indices.Length - 1 - index) : index;
						// Sprite indices are local to the sprite, so baseVertex shifts them to
						// where this tile's vertices start in the shared list.
						indices.Add(baseVertex + sprite.indices[sourceIndex]);
					}
				}
			}

			if (chunk.mesh == null)
				chunk.mesh = tk2dUtil.CreateMesh();

			chunk.mesh.vertices = meshVertices.ToArray();
			chunk.mesh.uv = meshUvs.ToArray();
			chunk.mesh.colors = meshColors.ToArray();

			List<Material> materials = new List<Material>();
			int materialId = 0;
			int subMeshCount = 0;
			// Only materials that received indices become submeshes, kept in the same order in
			// both passes; if materials 0 and 2 are used, submesh 0 uses material 0 and submesh 1
			// uses material 2.
			foreach (List<int> indices in meshIndices)
			{
				if (indices.Count > 0)
				{
					materials.Add(tileMap.SpriteCollectionInst.materialInsts[materialId]);
					subMeshCount++;
				}
				materialId++;
			}

			// With no triangles at all, the submesh count and renderer materials are left as they
			// were.
			if (subMeshCount > 0)
			{
				chunk.mesh.subMeshCount = subMeshCount;
				chunk.gameObject.renderer.materials = materials.ToArray();
				int subMeshId = 0;
				foreach (List<int> indices in meshIndices)
				{
					if (indices.Count > 0)
					{
						chunk.mesh.SetTriangles(indices.ToArray(), subMeshId);
						subMeshId++;
					}
				}
			}

			chunk.mesh.RecalculateBounds();
			if (buildNormals)
				chunk.mesh.RecalculateNormals();

			MeshFilter meshFilter = chunk.gameObject.GetComponent<MeshFilter>();
			meshFilter.sharedMesh = chunk.mesh;
		}

		public static void Build(tk2dTileMap tileMap, bool editMode, bool forceBuild)
		{
			bool skipPrefabs = editMode ? false : true;
			bool incremental = !forceBuild;
			int numLayers = tileMap.data.NumLayers;

			for (int layerId = 0; layerId < numLayers; ++layerId)
			{
				Layer layer = tileMap.Layers[layerId];
				if (layer.IsEmpty)
					continue;

				LayerInfo layerInfo = tileMap.data.Layers[layerId];
				bool useColor = !tileMap.ColorChannel.IsEmpty && tileMap.data.Layers[layerId].useColor;
				bool useSortingLayer = tileMap.data.useSortingLayers;

				for (int cellY = 0; cellY < layer.numRows; ++cellY)
				{
					int baseY = cellY * layer.divY;
					for (int cellX = 0; cellX < layer.numColumns; ++cellX)
					{
						int baseX = cellX * layer.divX;
						SpriteChunk chunk = layer.GetChunk(cellX, cellY);
						ColorChunk colorChunk = tileMap.ColorChannel.GetChunk(cellX, cellY);

						bool colorChunkDirty = colorChunk != null && colorChunk.Dirty;
						// Incremental builds skip chunks where neither the sprite chunk nor the
						// colour chunk is dirty; forceBuild rebuilds every chunk.
						if (incremental && !colorChunkDirty && !chunk.Dirty)
							continue;

						// Cleared before the empty check, so a chunk emptied since the last build
						// loses its old geometry.
						if (chunk.mesh != null)
							chunk.mesh.Clear();

						if (chunk.IsEmpty)
							continue;

						// Edit mode always builds; at runtime, a layer with skipMeshGeneration
						// keeps only the cleared mesh.
						if (editMode || (!editMode && !layerInfo.skipMeshGeneration))
						{
							BuildForChunk(tileMap, chunk, colorChunk, useColor, skipPrefabs, baseX, baseY);

							if (chunk.gameObject != null && useSortingLayer)
							{
								Renderer chunkRenderer = chunk.gameObject.renderer;
								if (chunkRenderer != null)
								{
									chunkRenderer.sortingLayerName = layerInfo.sortingLayerName;
									chunkRenderer.sortingOrder = layerInfo.sortingOrder;
								}
							}
						}

						if (chunk.mesh != null)
							tileMap.TouchMesh(chunk.mesh);
					}
				}
			}
		}
	}
}
