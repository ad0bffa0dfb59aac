/*
 * Binds the items scene manager in Zenject as one shared instance and passes the serialized config
 * to its constructor. NonLazy makes Zenject build it at install time rather than on first request.
 */
using ElleLia.VF.Items.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.VF.Items.Logic
{
    [CreateAssetMenu(menuName = "Installers/Items/Items Scene Installer", fileName = "Items_Scene_Installer")]
    public class ItemsSceneInstallerSO : ScriptableObjectInstaller
    {
        [SerializeField] private ItemsSceneConfigSO   _config;
        
        public override void InstallBindings()
        {
            Container.Bind<IItemsSceneManager>().To<ItemsSceneManager>().AsSingle().WithArguments(_config).NonLazy();
        }
    }
}
