/*
 * Describes one node of a 2D animation: its kind, name, properties, offset, scale, parallax,
 * bezier frame arrays, shader and image index map, plus a prefab for particle nodes. The integer
 * constants number the bezier curve properties. The node's position, scale and rotation take 0 to
 * 5, and the sprite and particle-system classes keep those and add their own from 6, for 13 and 11
 * curves in total.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace UnityCommon.Anim2D
{
	[System.Serializable]
	public class AnimData2DNode
	{
		public enum Type
		{
			Node = 0,
			Sprite,
			ParticleSystem,
		}
		public Type NodeType = Type.Node;
		public string Name;

		[ShowInInspector]
		[SerializeField]
		public AnimPropertiesDictionary Properties;

		public Vector3 OffsetPos = new Vector3(0, 0, 0);

		public float ImageScale;

		public float Parallax_X = 0;
		public float Parallax_Y = 0;

		//bezier

		public const int NodeBezierProperties_PosX = 0;
		public const int NodeBezierProperties_PosY = 1;
		public const int NodeBezierProperties_PosZ = 2;
		public const int NodeBezierProperties_ScaleX = 3;
		public const int NodeBezierProperties_ScaleY = 4;
		public const int NodeBezierProperties_Rotation = 5;
		public const int NodeBezierProperties_TotalNum = 6;


		/// <summary>
		/// Curve count for a plain node; the sprite and particle classes report their larger totals
		/// the same way.
		/// </summary>
		public static int NumBezierCurves { get { return NodeBezierProperties_TotalNum; } }
		public AnimData2DBezierFrameArray[] BezierFramesTypes;

		public Shader RenderTypeShader;
		public int[] ImageIndexLocal2Global;

		/// <summary>
		/// Private and not marked for serialization, so each new instance starts with the ID unset.
		/// </summary>
		private int shaderID;
		private bool hasShaderID = false;

		/// <summary>
		/// Caches the shader's instance ID on the first call, so assigning a different
		/// RenderTypeShader afterwards does not change the value returned.
		/// </summary>
		public int GetShaderID()
		{
			if (!hasShaderID)
			{
				hasShaderID = true;
				shaderID = RenderTypeShader.GetInstanceID();
			}
			return shaderID;
		}
		//particle system

		public GameObject ParticleSystemPrefab;
	}

	class AnimData2DSprite
	{
		/// <summary>
		/// Numbering continues after NodeBezierProperties_Rotation (5).
		/// </summary>
		public const int SpriteBezierProperties_ColorR = 6;
		public const int SpriteBezierProperties_ColorG = 7;
		public const int SpriteBezierProperties_ColorB = 8;
		public const int SpriteBezierProperties_Opacity = 9;
		public const int SpriteBezierProperties_ImageIndex = 10;
		public const int SpriteBezierProperties_HFlip = 11;
		public const int SpriteBezierProperties_VFlip = 12;
		public const int SpriteBezierProperties_TotalCount = 13;

		public static int NumBezierCurves { get { return SpriteBezierProperties_TotalCount; } }

	}
	class AnimData2DParticleSystem
	{
		/// <summary>
		/// Matches the sprite numbering up to Opacity, then places EmissionRate at 10; the names
		/// keep the Sprite prefix.
		/// </summary>
		public const int SpriteBezierProperties_ColorR = 6;
		public const int SpriteBezierProperties_ColorG = 7;
		public const int SpriteBezierProperties_ColorB = 8;
		public const int SpriteBezierProperties_Opacity = 9;
		public const int SpriteBezierProperties_EmissionRate = 10;
		public const int SpriteBezierProperties_TotalCount = 11;

		public static int NumBezierCurves { get { return SpriteBezierProperties_TotalCount; } }
	}
}
