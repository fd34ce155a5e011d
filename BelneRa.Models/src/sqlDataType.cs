using System;

namespace BelneRa.Models;

	/// <summary>
	/// Enumeration of data types supported by Members
	/// </summary>
	public enum sqlDataType
	{
		/// <summary>
		/// String is 0, so an unset value of this type reads as String.
		/// </summary>
		String = 0,
		Byte = 1,
		Boolean = 2,
		DateTime = 3,
		Number = 4,
		// The names GlobalClass.GetDataType uses.
		sqlString = String,
		sqlByte = Byte,
		sqlBool = Boolean,
		sqlDateTime = DateTime,
		sqlNumeric = Number
	}
