// Stand-in for 2D Toolkit's tile map (tk2dTileMap, tk2dTileMapData, tk2dSpriteCollectionData,
// tk2dSpriteDefinition, tk2dUtil): the tiles are kept in memory by layer; nothing is rendered.
using System;
using UnityEngine;
using tk2dRuntime.TileMap;

// A tile value is the sprite id with the flag bits (24 to 26, see tk2dTileFlags) OR'd in; -1 is empty.
public class tk2dTileMap : MonoBehaviour {
	public tk2dTileMapData data = new tk2dTileMapData();
	public tk2dSpriteCollectionData SpriteCollectionInst;
	public ColorChannel ColorChannel = new ColorChannel();
	public int width = 128, height = 128, partitionSizeX = 32, partitionSizeY = 32;
	public Layer[] Layers;

	void Awake() {
		if (Layers != null && Layers.Length > 0) return;
		Layers = new Layer[data.NumLayers];
		for (int i = 0; i < Layers.Length; ++i)
			Layers[i] = new Layer { width = width, height = height, divX = partitionSizeX, divY = partitionSizeY };
	}

	public void SetTile(int x, int y, int layer, int tile) {
		Layers[layer].SetRawTile(x, y, tile);
	}

	public void ClearTile(int x, int y, int layer) {
		Layers[layer].SetRawTile(x, y, -1);
	}

	// Nothing is drawn, so a build only marks the chunks clean.
	public void Build() {
		foreach (Layer layer in Layers)
			if (layer.chunks != null)
				foreach (SpriteChunk chunk in layer.chunks) chunk.Dirty = false;
		foreach (ColorChunk chunk in ColorChannel.chunks) chunk.Dirty = false;
	}

	public void TouchMesh(Mesh mesh) {}
}

[Serializable]
public class tk2dTileMapData {
	public enum SortMethod { BottomLeft, TopLeft, BottomRight, TopRight }
	public enum TileType { Rectangular, Isometric }

	public Vector3 tileSize = Vector3.one, tileOrigin;
	public TileType tileType;
	public SortMethod sortMethod;
	public bool useSortingLayers;
	public LayerInfo[] Layers = { new LayerInfo() };
	public UnityEngine.Object[] tilePrefabs = new UnityEngine.Object[0];

	public int NumLayers { get { return Layers.Length; } }

	// Isometric maps shift every odd row by half a tile.
	public void GetTileOffset(out float x, out float y) {
		x = tileType == TileType.Isometric ? 0.5f : 0f;
		y = 0f;
	}
}

public class tk2dSpriteCollectionData : MonoBehaviour {
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];

	public Material[] materialInsts { get { return materials; } }

	public tk2dSpriteDefinition FirstValidDefinition {
		get { return Array.Find(spriteDefinitions, d => !string.IsNullOrEmpty(d.name)); }
	}
}

[Serializable]
public class tk2dSpriteDefinition {
	public string name;
	public int materialId;
	public Vector3[] positions = new Vector3[0], normals = new Vector3[0], untrimmedBoundsData = new Vector3[2];
	public Vector2[] uvs = new Vector2[0];
	public int[] indices = new int[0];
}

public static class tk2dUtil {
	public static Mesh CreateMesh() {
		return new Mesh();
	}
}
