/*
 * Plays one AnimData2D: keeps the animation time, evaluates every node's key-frame curves at that
 * time into its node state, and has its AnimView2D turn the sprite nodes into one mesh. Handlers
 * registered with it hear of every update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCommon.Anim2D
{
	public class AnimController2D
	{
		/// <summary>
		/// One node's curve values at the current time, one per curve, in the curve order of
		/// AnimData2DNode.BezierFramesTypes (NodeKeyFrame.NodeKeyframeParameterType).
		/// </summary>
		public class Node
		{
			public float[] currentKeyFrameValue;
			internal AnimData2DBezierFrameArray[] curves;
		}

		public float TimeScale = 1;
		public float CurrentTime;
		public AnimData2D AnimData;

		/// <summary>
		/// The plain and sprite nodes in AnimData.Nodes order, then the particle nodes from
		/// nodeStatesParticleOffset on.
		/// </summary>
		public Node[] nodeStates;
		public int nodeStatesParticleOffset;

		/// <summary>
		/// With a baked baseline, Baseline (mesh units) is taken off every position, so the
		/// bottom centre of the first frame's mesh sits at the origin.
		/// </summary>
		public readonly bool bakedBaseline;
		public Vector2 Baseline;

		private readonly float propertiesTimeScale = 1;
		private AnimView2D view;
		private readonly List<IAnimControllerUpdateHandler> handlers = new List<IAnimControllerUpdateHandler>();

		public AnimController2D(AnimData2DProperties properties = null)
		{
			if (properties != null)
			{
				bakedBaseline = properties.bakedBaseline;
				propertiesTimeScale = properties.timeScale;
			}
		}

		public Mesh Mesh
		{
			get { return view.Mesh; }
		}

		public MaterialProperties[] MaterialProperties
		{
			get { return view.MaterialProperties; }
		}

		/// <summary>
		/// Starts the animation at its start time and builds the view for it; a view built for
		/// earlier data is returned to the pool.
		/// </summary>
		public void Init(AnimData2D data)
		{
			Destroy();
			AnimData = data;
			data.InitCache();
			nodeStatesParticleOffset = data.Nodes.Length;
			nodeStates = new Node[data.Nodes.Length + data.ParticleNodes.Length];
			for (int i = 0; i < nodeStates.Length; i++)
			{
				AnimData2DNode node = i < nodeStatesParticleOffset ? data.Nodes[i] : data.ParticleNodes[i - nodeStatesParticleOffset];
				nodeStates[i] = new Node { curves = node.BezierFramesTypes, currentKeyFrameValue = new float[node.BezierFramesTypes.Length] };
			}
			CurrentTime = data.StartTime;
			Evaluate();
			view = AnimView2D.Create();
			view.Init(this);
			Baseline = Vector2.zero;
			Render();
			if (bakedBaseline)
			{
				Bounds bounds = view.Mesh.bounds;
				Baseline = new Vector2(bounds.center.x, bounds.min.y);
				Render();
			}
		}

		/// <summary>
		/// Returns the view to the pool; Init builds a new one.
		/// </summary>
		internal void Destroy()
		{
			if (view != null)
			{
				view.Destroy();
				view = null;
			}
		}

		/// <summary>
		/// Advances by dt scaled by TimeScale and the properties' time scale. A looping animation
		/// wraps into its start and end; any other stops at either end.
		/// </summary>
		public void Update(float dt)
		{
			CurrentTime += dt * TimeScale * propertiesTimeScale;
			float length = AnimData.EndTime - AnimData.StartTime;
			if (AnimData.Looping && length > 0)
			{
				CurrentTime = AnimData.StartTime + Mathf.Repeat(CurrentTime - AnimData.StartTime, length);
			}
			else
			{
				CurrentTime = Mathf.Clamp(CurrentTime, AnimData.StartTime, AnimData.EndTime);
			}
			Evaluate();
			Render();
			foreach (IAnimControllerUpdateHandler handler in handlers.ToArray())
			{
				handler.OnAnimControllerUpdate();
			}
		}

		private void Render()
		{
			view.PrepareForRender(this);
			view.UpdateMesh();
		}

		private void Evaluate()
		{
			foreach (Node node in nodeStates)
			{
				for (int c = 0; c < node.curves.Length; c++)
				{
					AnimData2DBezierKeyFrame[] keys = node.curves[c].Values;
					if (keys != null && keys.Length > 0)
					{
						node.currentKeyFrameValue[c] = Sample(keys, CurrentTime);
					}
				}
			}
		}

		/// <summary>
		/// Keys are in time order. Before the first key its value holds, after the last key the
		/// last value; in between, a Step key holds its value up to the next key and a Linear key
		/// moves in a straight line to the next key's value.
		/// </summary>
		private static float Sample(AnimData2DBezierKeyFrame[] keys, float time)
		{
			int k = 0;
			while (k + 1 < keys.Length && keys[k + 1].time <= time)
			{
				k++;
			}
			AnimData2DBezierKeyFrame key = keys[k];
			if (key.keytype == AnimData2DBezierKeyFrame.KeyType.Step || k + 1 == keys.Length || time <= key.time)
			{
				return key.value;
			}
			AnimData2DBezierKeyFrame next = keys[k + 1];
			return Mathf.Lerp(key.value, next.value, (time - key.time) / (next.time - key.time));
		}

		/// <summary>
		/// The node's position in mesh units (key-frame units times 0.02, as AnimView2D places
		/// the sprites).
		/// </summary>
		public Vector2 GetNodePosition(int nodeid)
		{
			float[] v = nodeStates[nodeid].currentKeyFrameValue;
			Vector2 position = new Vector2(v[AnimData2DNode.NodeBezierProperties_PosX], v[AnimData2DNode.NodeBezierProperties_PosY]) * 0.02f;
			return bakedBaseline ? position - Baseline : position;
		}

		/// <summary>
		/// The mesh is flat at z 0, so the given offset is the depth.
		/// </summary>
		public Vector3 GetNodePosition(int nodeid, float zOffset)
		{
			Vector2 position = GetNodePosition(nodeid);
			return new Vector3(position.x, position.y, zOffset);
		}

		public Vector3 GetNodeScale(int nodeid)
		{
			float[] v = nodeStates[nodeid].currentKeyFrameValue;
			return new Vector3(v[AnimData2DNode.NodeBezierProperties_ScaleX], v[AnimData2DNode.NodeBezierProperties_ScaleY], 1);
		}

		/// <summary>
		/// The global image index the sprite node shows now: its image-index curve rounded and
		/// clamped into the node's table, as AnimView2D reads it.
		/// </summary>
		public int getSpriteForNode(int nodeid)
		{
			int[] images = AnimData.Nodes[nodeid].ImageIndexLocal2Global;
			float local = nodeStates[nodeid].currentKeyFrameValue[AnimData2DSprite.SpriteBezierProperties_ImageIndex];
			return images[Mathf.Clamp((int)(local + 0.5f), 0, images.Length - 1)];
		}

		public void registerHandler(IAnimControllerUpdateHandler handler)
		{
			handlers.Add(handler);
		}

		public void deregisterHandler(IAnimControllerUpdateHandler handler)
		{
			handlers.Remove(handler);
		}
	}
}
