using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine.InputSystem;
using Zenject;

namespace ElleLia.Core.Input.Logic
{
	public class InputActionEvent<T>
	{
		public event Action<T> OnPerformed;

		internal void Perform(T p_value) => OnPerformed?.Invoke(p_value);
	}

	public class UiInputLayout
	{
		/// <summary>
		/// Performed with the wheel's vertical value.
		/// </summary>
		public InputActionEvent<float> MouseScroll { get; } = new();
	}

	public interface IInputSceneManager : IContainerElement<ISceneContainer>
	{
		UiInputLayout UiInputLayout { get; }
	}

	/// <summary>
	/// Reads the devices each frame and performs the actions of its layouts.
	/// </summary>
	public class InputSceneManager : LogicManager<ISceneContainer>, IInputSceneManager, ITickable
	{
		public InputSceneManager(ISceneContainer p_container) : base(p_container) { }

		public UiInputLayout UiInputLayout { get; } = new();

		public void Tick()
		{
			float wheel = Mouse.current.scroll.ReadValue().y;
			if (wheel != 0f)
				UiInputLayout.MouseScroll.Perform(wheel);
		}
	}
}
