// Stand-in for the Spine runtime (Spine, Spine.Unity): plays named animations in time and fires
// their events, as the scripts' logic needs; it draws nothing. Types that src/Spine names only in
// signatures are empty.
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Spine {
	public class Skin { }
	public class AtlasPage { }
	public class ExposedList<T> { }
	public class RegionAttachment { }
	public class MeshAttachment { }
	public class BoundingBoxAttachment { }
	public class PathAttachment { }
	public class PointAttachment { }
	public class ClippingAttachment { }

	public class EventData {
		public string Name { get; }

		public EventData(string name) {
			Name = name;
		}
	}

	public class Event {
		public EventData Data { get; }

		public Event(EventData data) {
			Data = data;
		}
	}

	public class TrackEntry {
		internal SkeletonDataAsset.Animation animation;
		internal bool loop;
		internal float time;
	}

	public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

	public class AnimationState {
		readonly SkeletonDataAsset data;
		TrackEntry current;
		public event TrackEntryEventDelegate Event;

		public AnimationState(SkeletonDataAsset data) {
			this.data = data;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			data.animations.TryGetValue(animationName ?? "", out SkeletonDataAsset.Animation animation);
			current = new TrackEntry { animation = animation ?? new SkeletonDataAsset.Animation(), loop = loop };
			return current;
		}

		/// <summary>Fires each event whose time is passed, wraps a looping animation, and stops
		/// with the old animation once a handler set another.</summary>
		public void Update(float delta) {
			TrackEntry entry = current;
			if (entry == null) {
				return;
			}
			float to = entry.time + delta, duration = entry.animation.duration;
			while (true) {
				foreach (var (time, name) in entry.animation.events) {
					if (time > entry.time && time <= Math.Min(to, duration)) {
						Event?.Invoke(entry, new Spine.Event(new EventData(name)));
						if (current != entry) {
							return;
						}
					}
				}
				if (!entry.loop || to <= duration || duration <= 0) {
					entry.time = Math.Min(to, duration);
					return;
				}
				to -= duration;
				entry.time = 0;
			}
		}
	}

	public class Skeleton {
		internal string skin;

		public void SetSkin(string skinName) {
			skin = skinName;
		}
	}
}

namespace Spine.Unity {
	public class MeshGenerator { }

	/// <summary>The skeleton's named animations, each with its duration and events. The skeleton
	/// files are missing art: the scene adds the animations and events that the scripts use.</summary>
	public class SkeletonDataAsset {
		internal class Animation {
			internal float duration;
			internal List<(float time, string name)> events = new List<(float, string)>();
		}

		internal readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

		public void AddAnimation(string name, float duration, params (float time, string name)[] events) {
			animations[name] = new Animation { duration = duration, events = new List<(float, string)>(events) };
		}
	}

	public class SkeletonAnimation : MonoBehaviour {
		public SkeletonDataAsset skeletonDataAsset;
		public Spine.AnimationState state;
		public Skeleton Skeleton { get; private set; }

		void Awake() {
			state = new Spine.AnimationState(skeletonDataAsset);
			Skeleton = new Skeleton();
		}

		void Update() {
			state.Update(Time.deltaTime);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineAnimation : Attribute {
		public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true) {
		}
	}
}
