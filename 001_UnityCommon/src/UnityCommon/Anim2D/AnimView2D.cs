/*
 * Builds and updates a dynamic Unity mesh that draws the sprite nodes of a 2D animation, with four
 * vertices per sprite. Views come from a static pool. Create reuses or allocates one. Init
 * collects the sprite nodes from an AnimController2D, sorts them by depth, and builds the mesh
 * with one sub-mesh per run of equal material properties. Destroy frees the sprites and mesh and
 * returns the view to the pool. Each frame, PrepareForRender writes vertices, colors and UVs from
 * the controller's current key-frame values and sets dirty flags, and UpdateMesh copies only the
 * flagged arrays into the mesh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCommon.Anim2D
{
	public class AnimView2D
	{	
		public Vector3[] verts;
		public Color32[] colors;
		public Vector2[] uvs;		
		public Mesh mesh;
		
		/// <summary>
		/// Shared by all views. Destroy pushes a view and Create pops the most recently pushed one.
		/// </summary>
		private static List<AnimView2D> pool = new List<AnimView2D>();	
				
		/// <summary>
		/// Per-sprite 2D transform. Only m00, m01, m03, m10, m11 and m13 are written, so it works
		/// as a 2x3 affine matrix.
		/// </summary>
		private Matrix4x4 mCBA;
		
		private AnimView2D()
		{
			
		}
		
		public static AnimView2D Create()
		{
			AnimView2D view;
			if (pool.Count > 0)
			{
				view = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
			}
			else
			{
				view = new AnimView2D();
			}
			return view;
		}

        /// <summary>
        /// Kill walks NodeSprites, so Init must have run on this view before Destroy is called.
        /// </summary>
        public void Destroy()
        {
            Kill();
			pool.Add(this);
        }

		[System.Runtime.InteropServices.DllImport ("native")] 
		private static extern void ProcessAnimVerts (ref float verts, ref float nodeparams);
		
		/// <summary>
		/// Set by PrepareForRender and cleared by UpdateMesh, which uploads only the flagged
		/// arrays.
		/// </summary>
		public bool dirtyVerts;
		public bool dirtyColors;
		public bool dirtyUVs;

		[Sirenix.OdinInspector.ShowInInspector] private Anim2DSprite[] NodeSprites;

        private AnimData2D.CacheData remap;
        /// <summary>
        /// Copies the cache's array references into remap, so later lookups read the animation
        /// data's own arrays.
        /// </summary>
        public void ApplyRemap(AnimData2D animData)
        {
            remap.Clear();
            remap.ImagesTexture = animData.cache.ImagesTexture;
            remap.ImageIDs = animData.cache.ImageIDs;
            remap.ImageSizes = animData.cache.ImageSizes;
            remap.ImageUVs = animData.cache.ImageUVs;
            remap.ImagePackOffset = animData.cache.ImagePackOffset;
        }
		
		public void Init(AnimController2D controller)
		{
			mCBA = Matrix4x4.identity;
			
			AnimData2D animData = controller.AnimData;
			ApplyRemap(animData);
			
			List<Anim2DSprite> sprites = new List<Anim2DSprite>();
			
			for( int i = 0; i < animData.Nodes.Length; i++)
			{						
				if (animData.Nodes[i].NodeType == AnimData2DNode.Type.Sprite)
				{
					// The sprite id selects a row of ImagesTexture: column 0 holds the texture and
					// column 1 the alpha.
					int spriteId = controller.getSpriteForNode(i);
					Anim2DSprite sprite = Anim2DSprite.Create();
					
					AnimController2D.Node controllernode = controller.nodeStates[i];
					AnimData2DNode node = animData.Nodes[i];
					
					// Depth is Z relative to the node offset, times 1000 and truncated. For
					// example, PosZ 0.25 with offset 0 gives 250.
					sprite.depth = (int)(1000 * (controllernode.currentKeyFrameValue[AnimData2DNode.NodeBezierProperties_PosZ] - node.OffsetPos.z));
					sprite.materialProperties = new MaterialProperties
					{
						shader = animData.Nodes[i].RenderTypeShader,
						texture = remap.ImagesTexture[spriteId, 0],
						alpha = remap.ImagesTexture[spriteId, 1],
						color = Color.white,
						renderQueue = 0
					};
					sprite.nodeIdx = i;
					sprites.Add(sprite);
										
				}
			}
			// Ascending depth sets the vertex and triangle order. List.Sort is unstable, so
			// sprites with equal depth may end up in either order.
			sprites.Sort ((x, y) => {return x.depth.CompareTo (y.depth);});
			NodeSprites = new Anim2DSprite[sprites.Count];
			sprites.CopyTo (NodeSprites);
			
			SetupMesh (controller.AnimData.name);
		}
				
		private void Kill()
		{
			for(int i = 0; i < NodeSprites.Length; i++)
			{				
				NodeSprites[i].Destroy();
			}
			NodeSprites = null;
			_materialProperties = null;
			UnityEngine.Object.DestroyImmediate(mesh);
			
			remap.Clear();			
		}
		
		private void updateSpriteColors(Anim2DSprite sprite, AnimController2D.Node controllernode, int voffset)
		{				
			float[] f = controllernode.currentKeyFrameValue;
			
			Color32 col = new Color32();
			// Color channels map 0–1 onto 0–255. Opacity is multiplied by 2.55, so 100 gives 255
			// and 50 gives 127.
			col.r = (byte)(f[AnimData2DSprite.SpriteBezierProperties_ColorR] * 255);
            col.g = (byte)(f[AnimData2DSprite.SpriteBezierProperties_ColorG] * 255);
            col.b = (byte)(f[AnimData2DSprite.SpriteBezierProperties_ColorB] * 255);
			col.a = (byte)(f[AnimData2DSprite.SpriteBezierProperties_Opacity] * 2.55f);
			
			
			// All four corners of the quad share one color.
			for(int i = 0; i < 4; ++i)
			{
				colors[voffset+i] = col;
			}
			
			dirtyColors = true;
		}

		/// <summary>
		/// Rewrites the vertices of every sprite each call. UVs are rewritten only when the image
		/// changes, a flip is active or was just cleared, and colors are always rewritten. Call
		/// UpdateMesh afterwards to push the changes to the mesh.
		/// </summary>
		public void PrepareForRender(AnimController2D controller)
		{
			AnimData2D animData = controller.AnimData;
			for(int s = 0; s < NodeSprites.Length; s++)
			{
				// Sprite s owns vertices 4s to 4s+3 in every array. For example, sprite 2 uses 8
				// to 11.
				int voffset = s * 4;
				
				Anim2DSprite sprite = NodeSprites[s];				
				AnimController2D.Node controllernode = controller.nodeStates[sprite.nodeIdx];
				AnimData2DNode node = animData.Nodes[sprite.nodeIdx];
				
				updateSpriteColors(sprite, controllernode, voffset);
				
				float fimageIndex = controllernode.currentKeyFrameValue[AnimData2DSprite.SpriteBezierProperties_ImageIndex];											
				// The frame value is rounded and clamped into the local-to-global table. For
				// example, 2.6 gives entry 3, -1 gives entry 0, and anything past the end gives
				// the last entry.
				int imageIndex = node.ImageIndexLocal2Global[Mathf.Clamp((int)(fimageIndex + 0.5f), 0, node.ImageIndexLocal2Global.Length - 1)];
						
				float xfixerImage = 0.5f;
				
				// Sizes, packing offsets, UVs and raw vertices are recomputed only when the global
				// image changes; otherwise the values cached on the sprite are reused.
				if (sprite.imageIndex != imageIndex)
				{	
					// Sizes are multiplied by 0.5 twice, so an image 64 wide gives a halfwidth of
					// 16.
					float halfwidth = (remap.ImageSizes[imageIndex * 2 + 0] * 0.5f * xfixerImage);
					float halfheight = (remap.ImageSizes[imageIndex * 2 + 1] * 0.5f * xfixerImage);
					sprite.packingOffsetX = (remap.ImagePackOffset[imageIndex * 2 + 0] * xfixerImage);
					sprite.packingOffsetY = (remap.ImagePackOffset[imageIndex * 2 + 1] * xfixerImage);					
				
					int uoffset = imageIndex * 4;
					sprite.u1 = remap.ImageUVs[uoffset + 0];
					sprite.u2 = remap.ImageUVs[uoffset + 1];
					sprite.v1 = remap.ImageUVs[uoffset + 2];
					sprite.v2 = remap.ImageUVs[uoffset + 3];
					
					sprite.imageIndex = imageIndex;
					
					sprite.setVertexData(halfwidth, halfheight);
					
					dirtyUVs = true;
				}
				
			
				float u1 = sprite.u1;
				float v1 = sprite.v1;
				float u2 = sprite.u2;
				float v2 = sprite.v2;
				
				float packingOffsetX = sprite.packingOffsetX;
				float packingOffsetY = sprite.packingOffsetY;
				
				// Flip values round to the nearest integer. A nonzero flip swaps that axis's UVs
				// and negates its packing offset in locals only, leaving the cached sprite values
				// unflipped.
				int hFlipImage = (int)(controllernode.currentKeyFrameValue[AnimData2DSprite.SpriteBezierProperties_HFlip] + 0.5f);
				if (hFlipImage != 0)
				{
					float swap = u1;
					u1 = u2;
					u2 = swap;
					packingOffsetX = -packingOffsetX;
					dirtyUVs = true;
				}

				int vFlipImage = (int)(controllernode.currentKeyFrameValue[AnimData2DSprite.SpriteBezierProperties_VFlip] + 0.5f);
				if (vFlipImage != 0)
				{
					float swap = v1;
					v1 = v2;
					v2 = swap;
					packingOffsetY = -packingOffsetY;
					dirtyUVs = true;
				}

				// A flip cleared since the last pass leaves mirrored UVs behind, so UVs that differ
				// from the written ones are rewritten too.
				if (uvs[voffset].x != u1 || uvs[voffset].y != v1)
				{
					dirtyUVs = true;
				}

				// dirtyUVs is shared across the loop. Once any sprite sets it, every later sprite
				// in the same pass rewrites its UVs as well.
				if(dirtyUVs)
				{
					uvs[voffset+0].x = u1; uvs[voffset+0].y = v1;
					uvs[voffset+1].x = u2; uvs[voffset+1].y = v1;
					uvs[voffset+2].x = u1; uvs[voffset+2].y = v2;
					uvs[voffset+3].x = u2; uvs[voffset+3].y = v2;
				}
				
				
				
				float x1 = controllernode.currentKeyFrameValue[AnimData2DNode.NodeBezierProperties_PosX];
				float y1 = controllernode.currentKeyFrameValue[AnimData2DNode.NodeBezierProperties_PosY];			
				float rotrad = controllernode.currentKeyFrameValue[AnimData2DNode.NodeBezierProperties_Rotation];			
				float xscl = controllernode.currentKeyFrameValue[AnimData2DNode.NodeBezierProperties_ScaleX];
				float yscl = controllernode.currentKeyFrameValue[AnimData2DNode.NodeBezierProperties_ScaleY];

				// The negated offsets are negated again below, so the node offset OffsetPos enters
				// the translation with a positive sign.
				float xFixer = -node.OffsetPos.x;
				float yFixer = -node.OffsetPos.y;
				
				// The multiplier turns a full turn of 2π into 2048 table steps, and the mask wraps
				// the index. For example, rotrad 1.5708 gives 512, and an index of -1 wraps to
				// 2047.
				int rotIndex = ((int)(rotrad * 325.9493f)) & 2047;
				float sin = UnityCommon.PolyManager2D.MathHelper.sin_table[rotIndex];
				float cos = UnityCommon.PolyManager2D.MathHelper.cos_table[rotIndex];

				float baseLineHackX = 0;
				float baseLineHackY = 0;
				// With a baked baseline, the baseline is subtracted from the translation after
				// scaling.
				if (controller.bakedBaseline)
				{
					baseLineHackX = controller.Baseline.x;
					baseLineHackY =  controller.Baseline.y;
				}

				// Rotation times scale, scaled by 0.02. The translation is the rotated (offset
				// minus packing) plus the position, also scaled. With no rotation, scale 1, zero
				// offsets and position (100, 50), m03 is 2 and m13 is 1.
				mCBA.m00 = 0.02f * cos * xscl;							
				mCBA.m01 = 0.02f * (-sin * yscl);
				mCBA.m03 = 0.02f * (cos * (-xFixer - packingOffsetX) - sin * (-yFixer - packingOffsetY) + x1) - baseLineHackX;
				
				mCBA.m10 = 0.02f * (sin * xscl);							
				mCBA.m11 = 0.02f * (cos * yscl);
				mCBA.m13 = 0.02f * (sin * (-xFixer - packingOffsetX) + cos * (-yFixer - packingOffsetY) + y1) - baseLineHackY;
				
				// apply last transformed ouput to provide final vertices
				for( int i = 0; i < 4; i++)
				{
					// Each raw corner set by setVertexData is transformed by the 2x3 matrix, and z
					// is flattened to 0.
					verts[voffset+i].x = mCBA.m03 + sprite.RawVertices[i].x * mCBA.m00+ sprite.RawVertices[i].y * mCBA.m01;
					verts[voffset+i].y = mCBA.m13 + sprite.RawVertices[i].x * mCBA.m10+ sprite.RawVertices[i].y * mCBA.m11;
					verts[voffset+i].z = 0;
				}
					
				// Vertices are marked dirty for every pass, so UpdateMesh always uploads them when
				// there is at least one sprite.
				dirtyVerts = true;
		}
		}
		
		private void SetupMesh(string meshname)
		{			
			// Setup the mesh
            mesh = new Mesh();
            mesh.name = meshname;
            			
			// Marks the mesh for frequent updates, since the arrays are re-uploaded each frame.
			mesh.MarkDynamic();

			int numsprites = NodeSprites.Length;
										
			// These arrays are allocated once here and rewritten in place by PrepareForRender.
			verts = new Vector3[numsprites * 4];
			colors = new Color32[numsprites * 4];
			uvs = new Vector2[numsprites * 4];

			mesh.vertices = verts;
			mesh.colors32 = colors;
			mesh.uv = uvs;

			
			// Generate material properties and sub-mesh indices
			MaterialProperties cmp = new MaterialProperties();
			List<MaterialProperties> mp = new List<MaterialProperties>();
	        List<int>      idxbuffer = null;
	        List<int[]>      submeshidx = new List<int[]>();
	        			        
	        for( int i = 0; i < numsprites; i++)
	        {
	        	Anim2DSprite sprite = NodeSprites[i];
	        	// A change from the previous sprite's properties starts a new run and flushes the
	        	// previous run's indices. For example, materials A, A, B give two sub-meshes:
	        	// sprites 0–1 and sprite 2.
	        	if (!sprite.materialProperties.Equals(cmp))
	        	{
	        		cmp = sprite.materialProperties;
	        		mp.Add(cmp);
	        		if (idxbuffer != null)
	        		{
	        			int[] tris = new int[idxbuffer.Count];
        				idxbuffer.CopyTo(tris);
        				submeshidx.Add(tris);
	        		}
	        		idxbuffer = new List<int>();
	        	}
	        	int b = i * 4;
		        // Each quad gets the triangles (0, 2, 1) and (1, 2, 3), relative to its first
		        // vertex b.
		        idxbuffer.Add(b + 0);
		        idxbuffer.Add(b + 2);
		        idxbuffer.Add(b + 1);
		        
		        idxbuffer.Add(b + 1);
		        idxbuffer.Add(b + 2);
		        idxbuffer.Add(b + 3);
	        }
	        // With no sprites the mesh gets no triangles.
	        if (idxbuffer == null)
	        {
	        	idxbuffer = new List<int>();
	        }
	        // With a single run, the indices become plain triangles. Otherwise the last run is
	        // appended and each run becomes sub-mesh i, paired with _materialProperties[i].
	        if (submeshidx.Count == 0)
	        {
	        	int[] tris = new int[idxbuffer.Count];
        		idxbuffer.CopyTo(tris);
        		mesh.triangles = tris;
	        }
	        else
	        {    
        		int[] tris = new int[idxbuffer.Count];
        		idxbuffer.CopyTo(tris);        		
    			submeshidx.Add(tris);
    			
        		mesh.subMeshCount = submeshidx.Count;        		
        		for ( int i = 0; i < submeshidx.Count; i++)
        		{
        			mesh.SetTriangles(submeshidx[i],i);
        		}
			}
						       
	        _materialProperties = new MaterialProperties[mp.Count];
	        mp.CopyTo(_materialProperties);	        	    
		}
		
		public void UpdateMesh()
		{						
			if (dirtyVerts)
			{
				mesh.vertices = verts;
				// Bounds are recomputed whenever vertices change, so culling follows the moved
				// sprites.
				mesh.RecalculateBounds();
				dirtyVerts = false;
			}
			if (dirtyColors)
			{
				mesh.colors32 = colors;
				dirtyColors = false;
			}
			if (dirtyUVs)
			{				
				mesh.uv = uvs;
				dirtyUVs = false;
			}
		}
		
		public Mesh Mesh
		{
			get {return mesh;}
		}

		private MaterialProperties[] _materialProperties;
		public MaterialProperties[] MaterialProperties
		{
			get {return _materialProperties;}
		}
	}
}
