// Stand-in for 2D Toolkit's tile map runtime types (tk2dRuntime.TileMap: Layer, SpriteChunk, ColorChannel,
// ColorChunk, LayerInfo, BuilderUtil): a layer keeps its tiles in chunks of divX by divY raw tile values.
using System;
using UnityEngine;

namespace tk2dRuntime.TileMap {
	[Serializable]
	public class Layer {
		public int width, height, divX = 32, divY = 32;
		public SpriteChunk[] chunks;

		public int numColumns { get { return (width + divX - 1) / divX; } }
		public int numRows { get { return (height + divY - 1) / divY; } }
		public bool IsEmpty { get { return chunks == null || Array.TrueForAll(chunks, c => c.IsEmpty); } }

		public SpriteChunk GetChunk(int x, int y) {
			if (chunks == null || chunks.Length == 0) {
				chunks = new SpriteChunk[numColumns * numRows];
				for (int i = 0; i < chunks.Length; ++i) {
					chunks[i] = new SpriteChunk { spriteIds = new int[divX * divY] };
					Array.Fill(chunks[i].spriteIds, -1);
				}
			}
			return chunks[y * numColumns + x];
		}

		public void SetRawTile(int x, int y, int rawTile) {
			SpriteChunk chunk = GetChunk(x / divX, y / divY);
			chunk.spriteIds[y % divY * divX + x % divX] = rawTile;
			chunk.Dirty = true;
		}
	}

	[Serializable]
	public class SpriteChunk {
		public int[] spriteIds = new int[0];
		public GameObject gameObject;
		public Mesh mesh;
		public bool Dirty { get; set; }

		public bool IsEmpty { get { return Array.TrueForAll(spriteIds, id => id == -1); } }
	}

	// Colours are kept per chunk, (divX + 1) by (divY + 1) corner samples; no chunks means no colour.
	[Serializable]
	public class ColorChannel {
		public Color clearColor = Color.white;
		public int numColumns;
		public ColorChunk[] chunks = new ColorChunk[0];

		public bool IsEmpty { get { return chunks.Length == 0; } }

		public ColorChunk GetChunk(int x, int y) {
			return IsEmpty ? null : chunks[y * numColumns + x];
		}
	}

	[Serializable]
	public class ColorChunk {
		public Color32[] colors = new Color32[0];
		public bool Dirty { get; set; }
	}

	[Serializable]
	public class LayerInfo {
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public bool useColor = true, skipMeshGeneration;
	}

	public static class BuilderUtil {
		public static int GetTileFromRawTile(int rawTile) {
			return rawTile == -1 ? -1 : rawTile & 0x00ffffff;
		}

		// The flag type is the game's own tk2dTileFlags, so it comes in as an Enum.
		public static bool IsRawTileFlagSet(int rawTile, Enum flag) {
			return rawTile != -1 && (rawTile & Convert.ToInt32(flag)) != 0;
		}

		// Flips and turns a sprite vertex about the centre of its tile.
		public static Vector3 ApplySpriteVertexTileFlags(tk2dTileMap tileMap, tk2dSpriteDefinition spriteDef, Vector3 pos, bool flipH, bool flipV, bool rot90) {
			float cx = tileMap.data.tileOrigin.x + 0.5f * tileMap.data.tileSize.x;
			float cy = tileMap.data.tileOrigin.y + 0.5f * tileMap.data.tileSize.y;
			float dx = pos.x - cx, dy = pos.y - cy;
			if (rot90) {
				float t = dx;
				dx = dy;
				dy = -t;
			}
			if (flipH) dx = -dx;
			if (flipV) dy = -dy;
			return new Vector3(cx + dx, cy + dy, pos.z);
		}

		public static void GetLoopOrder(tk2dTileMapData.SortMethod sortMethod, int w, int h, out int x0, out int x1, out int dx, out int y0, out int y1, out int dy) {
			bool right = sortMethod == tk2dTileMapData.SortMethod.BottomRight || sortMethod == tk2dTileMapData.SortMethod.TopRight;
			bool top = sortMethod == tk2dTileMapData.SortMethod.TopLeft || sortMethod == tk2dTileMapData.SortMethod.TopRight;
			x0 = right ? w - 1 : 0;
			x1 = right ? -1 : w;
			dx = right ? -1 : 1;
			y0 = top ? h - 1 : 0;
			y1 = top ? -1 : h;
			dy = top ? -1 : 1;
		}
	}
}
