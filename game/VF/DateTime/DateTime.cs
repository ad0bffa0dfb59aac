using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.VF.DateTime.Logic
{
	public class GameDay
	{
		public ulong TotalGameMinutes { get; internal set; }
	}

	public interface IDateTimeSceneManager : IContainerElement<ISceneContainer>
	{
		GameDay Day { get; }

		/// <summary>
		/// Calls the handler once, when game time reaches the minute.
		/// </summary>
		void CreateTimer(ulong p_minute, object p_publisher, Action p_handler);

		void ClearPublisherTimers(object p_publisher);
	}

	/// <summary>
	/// The game clock: each frame moves game time by the frame's seconds times the game minutes per
	/// second, then fires the timers that time has reached, earliest first.
	/// </summary>
	public class DateTimeSceneManager : LogicManager<ISceneContainer>, IDateTimeSceneManager, ITickable
	{
		private readonly float _gameMinutesPerSecond;
		private readonly List<(ulong Minute, object Publisher, Action Handler)> _timers = new();
		private double _minuteFraction;

		public DateTimeSceneManager(ISceneContainer p_container, float p_gameMinutesPerSecond) : base(p_container) =>
			_gameMinutesPerSecond = p_gameMinutesPerSecond;

		public GameDay Day { get; } = new();

		public void CreateTimer(ulong p_minute, object p_publisher, Action p_handler) => _timers.Add((p_minute, p_publisher, p_handler));

		public void ClearPublisherTimers(object p_publisher) => _timers.RemoveAll(x => x.Publisher == p_publisher);

		public void Tick()
		{
			_minuteFraction += Time.deltaTime * (double)_gameMinutesPerSecond;
			ulong minutes = (ulong)Math.Floor(_minuteFraction);
			_minuteFraction -= minutes;
			Day.TotalGameMinutes += minutes;

			var due = _timers.Where(x => x.Minute <= Day.TotalGameMinutes).OrderBy(x => x.Minute).ToArray();
			foreach (var timer in due)
			{
				_timers.Remove(timer);
				timer.Handler();
			}
		}
	}
}
