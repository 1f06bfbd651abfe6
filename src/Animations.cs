/*
 * Holds Animator hashes computed once from state, parameter, trigger and tag names, so callers
 * pass ints instead of strings. Nested classes group the hashes by what they animate. State hashes
 * are built through BaseLayer and match a fullPathHash, while parameter, trigger and tag hashes
 * are of the bare name. Each name must match the animator controller exactly, because a wrong name
 * still hashes but matches nothing.
 */
using UnityEngine;

namespace Cynevik {
	[RequireComponent(typeof(DogTube))]
	[RequireComponent(typeof(Animator))]
	public class Animations {
		public readonly static int TriggerItemCollected = Animator.StringToHash("Item Collected");

		/// <summary>
		/// "Collide" becomes "Base Layer.Collide", so the hash equals
		/// AnimatorStateInfo.fullPathHash for that state rather than its short name hash.
		/// </summary>
		private static int BaseLayer(string name) {
			return Animator.StringToHash("Base Layer." + name);
		}

		public class Dog {
			/// <summary>
			/// These two are layer indices, not hashes, for Animator calls that take a layer
			/// number.
			/// </summary>
			public static readonly int Layer_Base = 0;	// Main dog (body)
			public static readonly int Layer_Head = 1;	// Dog head
			
			// Dog body states
			public static readonly int State_Collide = BaseLayer("Collide");
			public static readonly int State_Landing = BaseLayer("Landing");
			
			// Body params
			public static readonly int Param_Direction = Animator.StringToHash("Direction");
			public static readonly int Param_Run = Animator.StringToHash("Run");
			public static readonly int Param_Duck = Animator.StringToHash("Duck");
			public static readonly int Param_TubeDeltaPosY = Animator.StringToHash("Tube Delta PosY");
			public static readonly int Param_Fly = Animator.StringToHash("Fly");
			public static readonly int Param_Speed = Animator.StringToHash("Speed");

			// Triggers
			public static readonly int Trigger_EatDonut = Animator.StringToHash("Eat Donut");
			public static readonly int Trigger_EatIceCream = Animator.StringToHash("Eat Ice Cream");
			public static readonly int Trigger_Collide = Animator.StringToHash("Collide");
			public static readonly int Trigger_Extend = Animator.StringToHash("Extend");

			// Tags
			public static readonly int Tag_Eating = Animator.StringToHash("Eating");
		}

		public class Item {
			// Item states
			public static readonly int State_Collected = BaseLayer("Collected");
		}

		public class Food {
			// Tags
			public static readonly int Tag_FoodBeingEaten = Animator.StringToHash("FoodBeingEaten");
			public static readonly int Tag_FoodEaten = Animator.StringToHash("FoodEaten");
		}

		public class Donut {
			public static readonly int State_Eaten = BaseLayer("Donut Eaten");

		    // Params
		    public static readonly int Param_InMouth = Animator.StringToHash("InMouth");
		    public static readonly int Param_InMouthOffset = Animator.StringToHash("InMouthOffset");
		    /// <summary>
		    /// The same name as IceCream.Param_HeadDuck, so both fields hold the same hash.
		    /// </summary>
		    public static readonly int Param_HeadDuck = Animator.StringToHash("HeadDuck");
		}

		public class IceCream {
			// Params
			public static readonly int Param_HeadDuck = Animator.StringToHash("HeadDuck");
		}

		public class Announcer {
			// Params
			public static readonly int Param_AnimationIndex = Animator.StringToHash("AnimationIndex");

			// Triggers
			public static readonly int Trigger_Animate = Animator.StringToHash("Animate");
		}
	}
}
