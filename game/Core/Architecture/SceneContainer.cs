using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Data
{
	/// <summary>
	/// The scene's container: its installers bind the scene managers, which it hands out as its
	/// elements; once the scene starts it initializes them, and each frame it ticks them.
	/// </summary>
	public class SceneContainer : MonoBehaviour, ISceneContainer
	{
		[SerializeField] private ScriptableObjectInstaller[] _installers = Array.Empty<ScriptableObjectInstaller>();

		private DiContainer _diContainer;
		private List<IContainerElement<ISceneContainer>> _elements = new();

		public IProjectContainer Project { get; private set; }

		public void StartScene(IProjectContainer p_project)
		{
			Project = p_project;
			_diContainer = new DiContainer();
			_diContainer.BindInstance<ISceneContainer>(this);

			foreach (ScriptableObjectInstaller installer in _installers)
			{
				_diContainer.Inject(installer);
				installer.InstallBindings();
			}

			_diContainer.ResolveRoots();
			_elements = _diContainer.AllContracts
				.Where(x => typeof(IContainerElement<ISceneContainer>).IsAssignableFrom(x))
				.Select(x => (IContainerElement<ISceneContainer>)_diContainer.Resolve(x))
				.Distinct().ToList();

			foreach (ILogicManager<ISceneContainer> manager in _elements.OfType<ILogicManager<ISceneContainer>>())
				manager.InitializeElement();
		}

		public T GetElement<T>(bool p_throwError) where T : class => _diContainer?.TryResolve<T>().OrThrow(p_throwError);

		private void Update()
		{
			foreach (ITickable tickable in _elements.OfType<ITickable>())
				tickable.Tick();
		}
	}
}
