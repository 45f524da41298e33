namespace UnityCommon.Anim2D
{
	public static class NodeKeyFrame
	{
		/// <summary>
		/// Indices into AnimController2D.Node.currentKeyFrameValue, in the curve order of
		/// AnimData2DNode, AnimData2DSprite and AnimData2DParticleSystem.
		/// </summary>
		public static class NodeKeyframeParameterType
		{
			public const int POSITION_X = 0;
			public const int POSITION_Y = 1;
			public const int POSITION_Z = 2;
			public const int ROTATION_Z = 5;
			public const int PARTICLE_EMIT_COLOR_R = 6;
			public const int PARTICLE_EMIT_COLOR_G = 7;
			public const int PARTICLE_EMIT_COLOR_B = 8;
			public const int PARTICLE_EMIT_COLOR_A = 9;
			public const int PARTICLE_EMIT_ALPHA = 10;
		}
	}
}
