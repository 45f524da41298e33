/*
 * Renders a 2D animation as a Unity mesh by binding an AnimController2D, either supplied by the
 * caller or acquired from AnimController2DCache, and copying the controller's mesh into the
 * MeshFilter whenever the controller calls back through IAnimControllerUpdateHandler. Initialize
 * builds tinted materials from the controller's MaterialProperties, registers for pick rendering
 * and, in play mode, spawns one particle object per particle node that has a prefab.
 * partialCleanup and KillParticles undo this, returning materials, the cached controller and the
 * pick id. Particle objects follow the node keyframes for emission, colour, position and rotation,
 * and changing tint or properties tears everything down and rebuilds it.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityCommon;
using UnityCommon.PolyManager2D;
using UnityEngine;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

namespace UnityCommon.Anim2D
{
	[ExecuteInEditMode]
	public class AnimRenderer2D : MonoBehaviour, IAnimControllerUpdateHandler
	{
		public delegate void OnInitHandler();

		public event OnInitHandler OnInit;

		private MeshRenderer meshRenderer;

		private MeshFilter meshFilter;

		private MaterialPropertyBlock materialPropertyBlock;

		[HideInInspector]
		public AnimData2D AnimData;

		private AnimData2DProperties _animProperties;

		public int RenderQueue = 0;

		public bool BakedBaseline = false;

		[NonSerialized]
		public AnimController2D AnimController;

		/// <summary>
		/// Non-null only when the controller was acquired from AnimController2DCache.
		/// partialCleanup releases it back to the cache, and LateUpdate skips ticking while it is
		/// set.
		/// </summary>
		private AnimController2DCache.Item cachedController;

		private bool faceCamera = true;

		[SerializeField]
		protected Color tintColor = Color.white;

		[ShowInInspector]
		private uint pickId = 0;

		public bool PickingEnabled = true;

		public bool KillOnDisable = true;

		[NonSerialized]
		public float StartTime = DEFAULT_START_TIME;

		[HideInInspector]
		public const float DEFAULT_START_TIME = -999999;

		[HideInInspector]
		[SerializeField]
		private int _sortingLayerOrder = 0;

		[HideInInspector]
		[SerializeField]
		private string _sortingLayerName = "Default";

		public delegate void OnAnimChangeHandler(AnimRenderer2D anim, AnimData2D oldanimdata, AnimData2D newanimdata);

		public event OnAnimChangeHandler OnBeforeAnimChange;

		public event OnAnimChangeHandler OnAfterAnimChange;

		private bool paused;

		private bool _flipped;

		/// <summary>
		/// Stays null outside play mode and when the data has no particle nodes; UpdateParticles
		/// and the sorting setters check for null before use.
		/// </summary>
		private List<ParticleNodeView> NodeParticles;

		
		public bool FaceCamera
		{
			get { return faceCamera; }
			set { faceCamera = value; }
		}
		
		[ShowInInspector]
		[LabelText("Animation Data")]
		[Sirenix.OdinInspector.AssetsOnly]
		public AnimData2D AnimDataProperty
		{
			get
			{
				return AnimData;
			}
			set
			{
				SetAnimData(value);
			}
		}

		public Color TintColor
		{
			get { return tintColor; }
			// Materials bake the tint in at creation time, so a new colour needs a full teardown
			// and rebuild. Assigning an equal colour does nothing.
			set
			{
				if (tintColor != value)
				{
					tintColor = value;

					Kill();
					Initialize();
				}
			}
		}

		public AnimData2DProperties animProperties
		{
			get
			{
				return _animProperties;
			}
			set
			{
				_animProperties = value;
				// Only a cache-acquired controller is compared, so with a caller-supplied
				// controller the new value is just stored until the next SetAnimData or
				// Initialize.
				if (cachedController != null && cachedController.properties != _animProperties)
				{
					// properties have changed, kill everything and restart
					Kill();
					Initialize();
				}
			}
		}

		public uint PickId
		{
			get { return pickId; }
		}

		[ShowInInspector]
		public string SortingLayerName
		{
			get
			{
				return _sortingLayerName;
			}
			// Pushes the layer to the mesh renderer and to every particle renderer, including
			// inactive children, so spawned particles sort with the mesh.
			set
			{
				_sortingLayerName = value;
				if (meshRenderer != null)
				{
					meshRenderer.sortingLayerName = _sortingLayerName;
				}
				if (NodeParticles != null)
				{
					for (int i = 0; i < NodeParticles.Count; i++)
					{
						var view = NodeParticles[i];
						var renders = view.ps.GetComponentsInChildren<ParticleSystemRenderer>(true);
						foreach (ParticleSystemRenderer r in renders)
						{
							r.sortingLayerName = _sortingLayerName;
						}
					}
				}
			}
		}

		[ShowInInspector]
		public int SortingLayerOrder
		{
			get
			{
				return _sortingLayerOrder;
			}
			set
			{
				_sortingLayerOrder = value;
				if (meshRenderer != null)
				{
					meshRenderer.sortingOrder = _sortingLayerOrder;
				}
				if (NodeParticles != null)
				{
					for (int i = 0; i < NodeParticles.Count; i++)
					{
						var view = NodeParticles[i];
						var renders = view.ps.GetComponentsInChildren<ParticleSystemRenderer>(true);
						foreach (ParticleSystemRenderer r in renders)
						{
							r.sortingOrder = _sortingLayerOrder;
						}
					}
				}
			}
		}

		public bool Paused
		{
			get
			{
				return paused;
			}
			set
			{
				paused = value;
			}
		}

		public bool Flipped
		{
			get
			{
				return _flipped;
			}
			set
			{
				// Reversing forward turns the quad around, and UpdateParticles is rerun because
				// particle local Z changes sign with the flip.
				_flipped = value;
				transform.forward = Anim2DConstants.GlobalDirForward * (_flipped ? -1 : 1);
				UpdateParticles();
			}
		}

		[ShowInInspector]
		public float TimeScale
		{
			get
			{
				// Without a controller the getter reports 0 and the setter silently drops the
				// value.
				return AnimController == null ? 0 : AnimController.TimeScale;
			}
			set
			{
				if (AnimController != null)
				{
					AnimController.TimeScale = value;
				}
			}
		}

		[ShowInInspector]
		public float CurrentTime
		{
			get
			{
				return AnimController == null ? 0 : AnimController.CurrentTime;
			}
			set
			{
				if (AnimController != null)
				{
					// Example: with StartTime 0 and EndTime 2, assigning 5 stores 2 and assigning
					// -1 stores 0.
					AnimController.CurrentTime = Mathf.Clamp(value, AnimController.AnimData.StartTime, AnimController.AnimData.EndTime);
				}
			}
		}

			
		public void SetAnimData(AnimData2D data, float starttime = DEFAULT_START_TIME, AnimController2D controller = null, AnimData2DProperties properties = null)
		{
			AnimData2D oldAnimData = this.AnimData;

			// Both the before and after events receive the previous data as old and the new data
			// as new; this one fires before AnimData is replaced.
			if (OnBeforeAnimChange != null)
			{
				OnBeforeAnimChange(this, oldAnimData, data);
			}

			// The old materials are taken off the renderer here but returned to the cache only
			// after Initialize has created the new ones, so both sets exist during the switch.
			Material[] oldMaterials = partialKill();
			this.AnimData = data;
			StartTime = starttime;
			// A null controller makes SetupController acquire one from the cache; a non-null one
			// is reinitialised with the new data instead.
			AnimController = controller;
			_animProperties = properties;

			Initialize();
			releaseMaterials(oldMaterials);

			if (OnAfterAnimChange != null)
			{
				OnAfterAnimChange(this, oldAnimData, this.AnimData);
			}
		}

		private void SetupController()
		{
			if (AnimController == null)
			{
				if (BakedBaseline)
				{
					if (animProperties == null)
					{
						// Assigning through the property also runs its rebuild check, which is
						// skipped here because cachedController is still null at this point.
						animProperties = new AnimData2DProperties();
					}
					animProperties.bakedBaseline = BakedBaseline;
				}
				cachedController = AnimController2DCache.Instance.Acquire(AnimData, animProperties);
				AnimController = cachedController.controller;
			}
			else
			{
				AnimController.Init(AnimData);
			}

			// Deregistering first keeps a controller that is already registered from receiving
			// this renderer twice.
			AnimController.deregisterHandler(this);
			AnimController.registerHandler(this);
		}

		private void Initialize()
		{
			// Missing components are added with shadows and light and reflection probes turned
			// off; existing components keep their own settings.
			meshRenderer = GetComponent<MeshRenderer>();
			if (meshRenderer == null)
			{
				meshRenderer = gameObject.AddComponent<MeshRenderer>();
				meshRenderer.receiveShadows = false;
				meshRenderer.lightProbeUsage = LightProbeUsage.Off;
				meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
				meshRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
			}

			meshRenderer.sortingLayerName = SortingLayerName;
			meshRenderer.sortingOrder = SortingLayerOrder;

			meshFilter = GetComponent<MeshFilter>();
			if (meshFilter == null)
			{
				meshFilter = gameObject.AddComponent<MeshFilter>();
			}

			// Without AnimData only the components and sorting are set up, and OnInit still fires.
			if (AnimData)
			{
				// setup controller
				SetupController();

				MaterialProperties[] properties = AnimController.MaterialProperties;
				Material[] materials = new Material[properties.Length];
				for (int i = 0; i < properties.Length; i++)
				{
					MaterialProperties t = properties[i];
					t.color = TintColor;
					t.renderQueue = RenderQueue;
					// Each material is created from a copy of the controller's properties with
					// tint and render queue overridden. These are the materials releaseMaterials
					// later hands back to Anim2DMaterialCache.
					materials[i] = Anim2DMaterialCache.CreateMaterial(t);
				}
				meshRenderer.sharedMaterials = materials;
				materialPropertyBlock = new MaterialPropertyBlock();

				if (PickingEnabled)
				{
					// The id is encoded as an RGB colour in 0–1 floats. The property block is
					// applied only between the pick-render start and end callbacks, so normal
					// rendering never sees it.
					pickId = PickIDGenerator.GenerateIDForGameObject(gameObject);
					byte r, g, b;
					PickIDGenerator.renderid_2_color(pickId, out r, out g, out b);
					var color = new Color(((float)r) / 255, ((float)g) / 255, ((float)b) / 255, 1);
					materialPropertyBlock.SetColor("_PickColor", color);

					SelectPerPixelManager.Instance.OnPickRenderStart += OnPickRenderStart;
					SelectPerPixelManager.Instance.OnPickRenderEnd += OnPickRenderEnd;
				}

				if (FaceCamera)
				{
					transform.up = Anim2DConstants.GlobalDirUp;
					transform.forward = Anim2DConstants.GlobalDirForward * (_flipped ? -1 : 1);
				}
					
				// Existing particle objects are kept, so a rebuild that did not go through
				// KillParticles reuses the previous set.
				if (NodeParticles == null)
				{
					BuildParticles(AnimData);
				}

				// Pulls the current mesh and particle state right away instead of waiting for the
				// controller's next update.
				OnAnimControllerUpdate();
			}

			if (OnInit!=null)
			{
				OnInit();
			}
		}

		private void Cleanup()
		{
			releaseMaterials(partialCleanup());				
		}

		private void releaseMaterials(Material[] materials)
		{
			if (materials != null)
			{
				for (int i = 0; i < materials.Length; i++)
				{
					Anim2DMaterialCache.ReturnMaterial(materials[i], true);
				}
			}
		}

		/// <summary>
		/// Undoes everything Initialize set up except particles: it detaches from the controller,
		/// strips the renderer's materials, releases the cached controller and unsubscribes
		/// picking. The stripped materials are returned to the caller so it can decide when to
		/// release them.
		/// </summary>
		private Material[] partialCleanup()
		{
			Material[] oldMaterials = null;
			if (AnimController != null)
			{
				AnimController.deregisterHandler(this);
			}

			if (meshRenderer != null)
			{
				oldMaterials = meshRenderer.sharedMaterials;
				meshRenderer.sharedMaterials = new Material[0];
			}

			if (cachedController != null)
			{
				if (AnimController2DCache.Instance)
				{
					AnimController2DCache.Instance.Release(cachedController);
				}
				cachedController = null;
			}
			AnimController = null;
			if (PickingEnabled)
			{
				// Exists is checked so that the manager's Instance is not touched when no manager
				// is present, for example during teardown.
				if (SelectPerPixelManager.Exists)
				{
					SelectPerPixelManager.Instance.OnPickRenderStart -= OnPickRenderStart;
					SelectPerPixelManager.Instance.OnPickRenderEnd -= OnPickRenderEnd;
				}

				if (pickId != 0)
				{
					PickIDGenerator.ReleaseID(pickId);
					pickId = 0;
				}
			}
			return oldMaterials;
		}

		private void Kill()
		{
			Cleanup();
			KillParticles();
		}

		private Material[] partialKill()
		{
			Material[] oldMaterials = partialCleanup();
			KillParticles();
			return oldMaterials;
		}

		private void OnEnable()
		{
			// On enable the old data is reported as null, mirroring OnDisable, which reports the
			// new data as null.
			if (OnBeforeAnimChange != null)
			{
				OnBeforeAnimChange(this, null, this.AnimData);
			}

			// Outside play mode nothing is initialised here.
			if (Application.isPlaying && AnimController == null)
			{
				Initialize();
			}

			if (OnAfterAnimChange != null)
			{
				OnAfterAnimChange(this, null, this.AnimData);
			}
		}

		private void OnDisable()
		{
			if (OnBeforeAnimChange != null)
			{
				OnBeforeAnimChange(this, AnimData, null);
			}

			// Cleanup leaves the particle objects in place; only Kill and partialKill destroy
			// them.
			if (KillOnDisable)
			{
				Cleanup();
			}

			if (OnAfterAnimChange != null)
			{
				OnAfterAnimChange(this, AnimData, null);
			}
		}

		public void ForceRefreshEverything()
		{
			if (AnimController != null)
			{
				// Advances the controller by 0.001 instead of 0 so the update runs and rebuilds
				// the mesh and node state.
				AnimController.Update(0.001f);
			}
		}

		// IAnimControllerUpdateHandler implementation
		public void OnAnimControllerUpdate()
		{
			// Called by the controller after each update and once at the end of Initialize; the
			// mesh is reassigned only when the controller returns a different mesh object.
			if (!ReferenceEquals(meshFilter.sharedMesh, AnimController.Mesh))
			{
				meshFilter.sharedMesh = AnimController.Mesh;
			}
			if (!ReferenceEquals(NodeParticles, null))
			{
				UpdateParticles();
			}
		}

		private void BuildParticles(AnimData2D animdata)
		{
			// Particles are built only in play mode and only when the data has particle nodes;
			// otherwise NodeParticles stays null.
			if (!Application.isPlaying) return;

			if (animdata.ParticleNodes.Length == 0) return;

			NodeParticles = new List<ParticleNodeView>();
			for (int i = 0; i < animdata.ParticleNodes.Length; i++)
			{
				var node = animdata.ParticleNodes[i];

				if (node.ParticleSystemPrefab != null)
				{
					ParticleNodeView particleNodeView = new ParticleNodeView();

					GameObject go = Instantiate(node.ParticleSystemPrefab);
					// DontSave keeps spawned instances out of saved scenes.
					go.hideFlags = HideFlags.DontSave;

					// The prefab's own rotation is recorded so that UpdateParticles can add the
					// node's keyframed Z rotation on top of it.
					var initialRotation = node.ParticleSystemPrefab.transform.rotation;

					go.transform.parent = transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localRotation = Quaternion.identity;
					go.transform.localScale = Vector3.one;

					ParticleSystem ps = go.GetComponent<ParticleSystem>();
					if (ps)
					{
						var renders = ps.GetComponentsInChildren<ParticleSystemRenderer>(true);
						foreach (ParticleSystemRenderer r in renders)
						{
							r.receiveShadows = false;
							r.lightProbeUsage = LightProbeUsage.Off;
							r.shadowCastingMode = ShadowCastingMode.Off;
							r.reflectionProbeUsage = ReflectionProbeUsage.Off;
							r.sortingLayerName = SortingLayerName;
							r.sortingOrder = SortingLayerOrder;
						}

						particleNodeView.initialEmissionRate = ps.emissionRate;
						particleNodeView.initialStartColor = ps.startColor;
						particleNodeView.InitialRotationX = initialRotation.eulerAngles.x;
						particleNodeView.InitialRotationY = initialRotation.eulerAngles.y;
						particleNodeView.InitialRotationZ = initialRotation.eulerAngles.z;
						// Each system starts stopped and inactive; UpdateParticles activates and
						// plays it once the node's emit alpha rises above the threshold.
						ps.Stop(true);
					}

					go.SetActive(false);

					particleNodeView.nodeIdx = i;
					// ps may be null if the prefab has no ParticleSystem on its root; the view is
					// still added, but UpdateParticles skips it.
					particleNodeView.ps = ps;
					particleNodeView.pscale = go.GetComponent<ParticleScaling>();
					particleNodeView.go = go;

					NodeParticles.Add(particleNodeView);
				}
			}
		}

		private void KillParticles()
		{
			if (NodeParticles == null) return;

			for (int i = 0; i < NodeParticles.Count; i++)
			{
				// isEditor is also true in play mode inside the editor, so Destroy is used only in
				// player builds.
				if (Application.isEditor)
				{
					DestroyImmediate(NodeParticles[i].go);
				}
				else
				{
					Destroy(NodeParticles[i].go);
				}
			}
			NodeParticles.Clear();
			NodeParticles = null;
		}

		public void OnDestroy()
		{
			Kill();
		}

		private void OnApplicationQuit()
		{
			// Only drops references and particles; the cached controller is not released to the
			// cache, and materials and the pick id are not returned.
			if (AnimController != null)
			{
				AnimController.deregisterHandler(this);
			}
			if (cachedController != null)
			{
				cachedController = null;
			}
			AnimController = null;
			KillParticles();
		}

		private void UpdateParticles()
		{
			if (NodeParticles == null) return;

			for (int i = 0; i < NodeParticles.Count; i++)
			{
				GameObject go = NodeParticles[i].go;
				if (go != null)
				{
					ParticleSystem ps = NodeParticles[i].ps;
					if (ps != null)
					{
						// A view reads its keyframe state at nodeStatesParticleOffset plus its
						// node's index, since nodes without a prefab have no view.
						AnimController2D.Node state = AnimController.nodeStates[AnimController.nodeStatesParticleOffset + NodeParticles[i].nodeIdx];

						float alpha = state.currentKeyFrameValue[NodeKeyFrame.NodeKeyframeParameterType.PARTICLE_EMIT_ALPHA];
						// Below 0.0001 the node counts as not emitting and a playing system is
						// stopped.
						if (alpha > 0.0001f)
						{
							var view = NodeParticles[i];
							var color = new Color(
								view.initialStartColor.r * TintColor.r * state.currentKeyFrameValue[NodeKeyFrame.NodeKeyframeParameterType.PARTICLE_EMIT_COLOR_R],
								view.initialStartColor.g * TintColor.g * state.currentKeyFrameValue[NodeKeyFrame.NodeKeyframeParameterType.PARTICLE_EMIT_COLOR_G],
								view.initialStartColor.b * TintColor.b * state.currentKeyFrameValue[NodeKeyFrame.NodeKeyframeParameterType.PARTICLE_EMIT_COLOR_B],
								view.initialStartColor.a * TintColor.a * state.currentKeyFrameValue[NodeKeyFrame.NodeKeyframeParameterType.PARTICLE_EMIT_COLOR_A] * 0.01f
							);
							ps.startColor = color;
							// Emission scales linearly with alpha. For example, an initial rate of
							// 20 at alpha 0.5 gives 10.
							ps.emissionRate = NodeParticles[i].initialEmissionRate * alpha;

							if (!ps.isPlaying)
							{
								go.SetActive(true);
								ps.Play(true);
							}
						}
						else
						{
							if (ps.isPlaying)
							{
								ps.Stop(true);
							}
						}

						// Placement is updated only while playing, so stopped systems keep their
						// last transform.
						if (ps.isPlaying)
						{
							float z = state.currentKeyFrameValue[NodeKeyFrame.NodeKeyframeParameterType.POSITION_Z];
							float x = state.currentKeyFrameValue[NodeKeyFrame.NodeKeyframeParameterType.POSITION_X];
							float y = state.currentKeyFrameValue[NodeKeyFrame.NodeKeyframeParameterType.POSITION_Y];
							float rotZ = state.currentKeyFrameValue[NodeKeyFrame.NodeKeyframeParameterType.ROTATION_Z];

							// Keyframe positions are scaled by 0.02 (x = 100 gives 2 units), with
							// the baseline subtracted when it was baked. Z is negated unless the
							// renderer is flipped, which matches the reversed forward axis.
							go.transform.localPosition = new Vector3(
								x * 0.02f - (AnimController.bakedBaseline ? AnimController.Baseline.x : 0), 
								y * 0.02f - (AnimController.bakedBaseline ? AnimController.Baseline.y : 0), 
								z * 0.02f * (_flipped ? 1 : -1)
							);

							// The keyframe rotation is in radians and is added in degrees to the
							// prefab's initial Z angle.
							go.transform.localRotation = Quaternion.Euler(
								NodeParticles[i].InitialRotationX,
								NodeParticles[i].InitialRotationY,
								NodeParticles[i].InitialRotationZ + rotZ * Mathf.Rad2Deg
							);
						}
					}
				}
			}
		}

		private void LateUpdate()
		{
			// Only a controller supplied from outside is ticked here, and not while paused; a
			// cached controller is shared and is assumed to be advanced by the cache, so updating
			// it here would advance it several times per frame.
			if ((cachedController == null) && (AnimController != null) && !paused)
			{
				AnimController.Update(Time.deltaTime);
			}
		} 

		private void OnPickRenderStart()
		{
			meshRenderer.SetPropertyBlock(materialPropertyBlock);
		}

		private void OnPickRenderEnd()
		{
			meshRenderer.SetPropertyBlock(null);
		}

		public Vector3 GetNodeWorldPosition(int nodeid)
		{
			Vector2 lp = AnimController.GetNodePosition(nodeid);
			// Maps the controller's 2D node position onto the global right and up axes from the
			// object's position. The transform's rotation, flip and scale are not applied.
			return transform.position + Anim2DConstants.GlobalDirRight * lp.x + Anim2DConstants.GlobalDirUp * lp.y;
		}

		public Vector3 GetNodeLocalPosition(int nodeid, float zOffset) {
			return AnimController.GetNodePosition(nodeid, zOffset);
		}

		public Vector3 GetNodeLocalScale(int nodeid)
		{
			return AnimController.GetNodeScale(nodeid);
		}

		[Serializable]
		private struct ParticleNodeView
		{
			public GameObject go;
			public int nodeIdx;
			public ParticleSystem ps;
			public ParticleScaling pscale;
			public float initialEmissionRate;
			public Color initialStartColor;
			public float InitialRotationX;
			public float InitialRotationY;
			public float InitialRotationZ;
		}
	}
}
