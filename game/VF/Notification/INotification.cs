using System;
using UnityEngine;

namespace ElleLia.VF.Notification.Logic
{
	public interface INotification
	{
		bool UseLocalization { get; }
		string TextLocalizationKey { get; }
		string SubTextLocalizationKey { get; }
		string LocalizationTable { get; }
		string Text { get; }
		Sprite Icon { get; }
		string SubText { get; }
		/// <summary>
		/// True when the notification merges into a shown one instead of stacking beside it.
		/// </summary>
		bool PreventStack { get; }

		event Action OnUpdate;

		bool MergeWithOther(INotification p_notification);
	}
}
