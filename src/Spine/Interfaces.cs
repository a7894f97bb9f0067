/*
 * Contracts that let the skeleton runtime create attachments, load and release textures, update
 * constraints and apply timelines without knowing their implementations. IConstraint adds an Order
 * to IUpdatable's Update.
 */
namespace Spine {
	public interface AttachmentLoader {
		RegionAttachment NewRegionAttachment (Skin skin, string name, string path);
		MeshAttachment NewMeshAttachment (Skin skin, string name, string path);
		BoundingBoxAttachment NewBoundingBoxAttachment (Skin skin, string name);
		PathAttachment NewPathAttachment (Skin skin, string name);
		PointAttachment NewPointAttachment (Skin skin, string name);
		ClippingAttachment NewClippingAttachment (Skin skin, string name);
	}

	public interface IUpdatable {
		void Update ();
	}

	public interface IConstraint : IUpdatable {
		int Order { get; }
	}

	public interface TextureLoader {
		void Load (AtlasPage page, string path);
		void Unload (object texture);
	}

	public interface Timeline {
		/// <summary>
		/// Applies this timeline to the skeleton between lastTime and time, collecting events and
		/// mixing by alpha, pose and direction.
		/// </summary>
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha, MixPose pose, MixDirection direction);
		int PropertyId { get; }
	}
}
