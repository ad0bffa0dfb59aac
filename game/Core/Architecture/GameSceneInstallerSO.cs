using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.VF.DateTime.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Logic
{
	/// <summary>
	/// Binds the game's scene managers that the item module uses: effects, clock and input.
	/// </summary>
	[CreateAssetMenu(menuName = "Installers/Game Scene Installer")]
	public class GameSceneInstallerSO : ScriptableObjectInstaller
	{
		[SerializeField] private float _gameMinutesPerSecond = 1f;

		public override void InstallBindings()
		{
			Container.Bind<IEffectsSceneManager>().To<EffectsSceneManager>().AsSingle().NonLazy();
			Container.Bind<IDateTimeSceneManager>().To<DateTimeSceneManager>().AsSingle().WithArguments(_gameMinutesPerSecond).NonLazy();
			Container.Bind<IInputSceneManager>().To<InputSceneManager>().AsSingle().NonLazy();
		}
	}
}
