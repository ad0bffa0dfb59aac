/*
 * Tracks an achievement with a scheme asset and a controller. The scheme builds its controller
 * through the abstract factory method, then initializes it and attaches its events. The controller
 * raises OnUnlocked when it reaches the unlocked state.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Achievements.Logic;
using UnityEngine;

namespace ElleLia.VF.Achievements.Logic
{
	public class AchievementControllerArgs
	{
		public AchievementControllerArgs(ISceneContainer p_container, Data.AchievementSchemeSO p_scheme)
		{
			Container = p_container;
			Scheme = p_scheme;
		}

		public ISceneContainer Container { get; }
		public Data.AchievementSchemeSO Scheme { get; }
	}

	/// <summary>
	/// Watches the game for one achievement and unlocks it once; unlocking detaches its events.
	/// </summary>
	public abstract class AchievementController
	{
		protected AchievementController(AchievementControllerArgs p_args)
		{
			Container = p_args.Container;
			Scheme = p_args.Scheme;
		}

		public event Action<AchievementController> OnUnlocked;

		public ISceneContainer Container { get; }
		public Data.AchievementSchemeSO Scheme { get; }
		public bool IsUnlocked { get; private set; }

		public abstract void Initialize();
		public abstract void Dispose();
		public abstract void AttachEvents();
		public abstract void DetachEvents();

		protected void Unlock()
		{
			// Repeated calls return here, so OnUnlocked fires at most once for each controller.
			if (IsUnlocked)
				return;

			IsUnlocked = true;
			// Events are detached before listeners hear of the unlock, so the controller stops
			// watching first.
			DetachEvents();
			OnUnlocked?.Invoke(this);
		}
	}
}

namespace ElleLia.VF.Achievements.Data
{
	public abstract class AchievementSchemeSO : ScriptableObject
	{
		/// <summary>
		/// Creates the scheme's controller, initialized and listening.
		/// </summary>
		public AchievementController CreateController(AchievementControllerArgs p_args)
		{
			// Subclasses only build the controller. Initialize always runs before AttachEvents, so
			// events arrive only after setup is done.
			AchievementController controller = OnCreateController(p_args);
			controller.Initialize();
			controller.AttachEvents();
			return controller;
		}

		protected abstract AchievementController OnCreateController(AchievementControllerArgs p_args);
	}
}
