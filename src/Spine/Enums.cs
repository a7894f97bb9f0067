/*
 * Spine runtime enumerations for attachment kinds, blending, texture formats, filtering and
 * wrapping, mixing, path constraint modes, timeline kinds and bone transform inheritance. Members
 * without explicit values are numbered from 0 in declaration order, so reordering them changes
 * their integer values.
 */
using System;

namespace Spine {
	public enum AttachmentType {
		Region,
		Boundingbox,
		Mesh,
		Linkedmesh,
		Path,
		Point,
		Clipping
	}

	public enum BlendMode {
		Normal,
		Additive,
		Multiply,
		Screen
	}

	public enum Format {
		Alpha,
		Intensity,
		LuminanceAlpha,
		RGB565,
		RGBA4444,
		RGB888,
		RGBA8888
	}

	public enum MixDirection {
		In,
		Out
	}

	public enum MixPose {
		Setup,
		Current,
		CurrentLayered
	}

	public enum PositionMode {
		Fixed,
		Percent
	}

	public enum RotateMode {
		Tangent,
		Chain,
		ChainScale
	}

	public enum SpacingMode {
		Length,
		Fixed,
		Percent
	}

	public enum TextureFilter {
		Nearest,
		Linear,
		MipMap,
		MipMapNearestNearest,
		MipMapLinearNearest,
		MipMapNearestLinear,
		MipMapLinearLinear
	}

	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}

	internal enum TimelineType {
		Rotate,
		Translate,
		Scale,
		Shear,
		Attachment,
		Color,
		Deform,
		Event,
		DrawOrder,
		IkConstraint,
		TransformConstraint,
		PathConstraintPosition,
		PathConstraintSpacing,
		PathConstraintMix,
		TwoColor
	}

	/// <summary>
	/// These values combine bits: OnlyTranslation 7 is 1|2|4 and NoScaleOrReflection 6 is 2|4, so
	/// both include NoScale's bit 2, and bit 4 has no name of its own.
	/// </summary>
	[Flags]
	public enum TransformMode {
		Normal = 0,
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6
	}
}
