using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
	/// <summary>
	/// Describes one register of a save: its runtime registers and containers are made from these.
	/// </summary>
	[CreateAssetMenu(menuName = "Save/Register Definition")]
	public class RegisterDefinitionSO : ScriptableObject
	{
	}

	/// <summary>
	/// A container of registers, one per definition, in this order.
	/// </summary>
	[CreateAssetMenu(menuName = "Save/Save Container Definition")]
	public class SaveContainerDefinitionSO : ScriptableObject
	{
		[SerializeField] private RegisterDefinitionSO[] _registers = Array.Empty<RegisterDefinitionSO>();

		public RegisterDefinitionSO[] Registers => _registers;
	}

	/// <summary>
	/// Pairs types with the register definition that stores them, both ways.
	/// </summary>
	[Serializable]
	public class TypesRegistersData<T>
	{
		[OdinSerialize] private Dictionary<Type, RegisterDefinitionSO> _registers = new();

		public RegisterDefinitionSO GetRegisterByType(Type p_type) => _registers.GetValueOrDefault(p_type);

		public Type GetTypeByRegister(RegisterDefinitionSO p_register) => _registers.FirstOrDefault(x => x.Value == p_register).Key;
	}
}
