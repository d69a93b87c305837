using System;
using System.Runtime.InteropServices;

namespace PAYURecharge
{
/// <summary>
/// This class provides wrappers for the PAYU dongle utility functions
/// exported by the native client library.
/// </summary>
public class PAYU_Utilities
{                           // Start of PAYU_Utilities

	// -------------------------------------------------------------------------
	// Constants
	// -------------------------------------------------------------------------
	public const int LICENSE_ID_SIZE = 10;
	/// <summary>
	/// Largest number of minutes the recharge code treats as valid on one key.
	/// </summary>
	public const int MAX_MINUTES = 12300;

	// -------------------------------------------------------------------------
	// Enums
	// -------------------------------------------------------------------------
	[Flags]
	public enum GBISModules : uint
	{							// Unlock Module flags
		None			= 0x00000000,		// None
		Core			= 0x00000001,		// GBIS Core Modules
		Professional	= 0x00000002,		// GBIS Professional
		Coal			= 0x00000004,		// GBIS Coal
		Mining			= 0x00000008,		// GBIS Mining
		SampleTracker	= 0x00000010   		// GBIS SampleTracker
	};							// End of enum

	[Flags]
	public enum LanbedexModules : uint
	{							// Unlock Module flags
		None			  = 0x00000000, 	// None
		Core			  = 0x00000001, 	// Lanbedex Core Modules
		Plotting		  = 0x00000002, 	// Plotting
		Exploration		  = 0x00000004,		// Exploration
		Wireframing		  = 0x00000008,		// Wireframing
		ResourceEstimation= 0x00000010,		// Resource Estimation
		Surveying		  = 0x00000020,		// Surveying
		Mining			  = 0x00000040		// Mining
	};							// End of enum

	public enum LanbedexProducts : uint
	{							// Lanbedex applications running on a dongle
		None					= 0x00000000,		// No Product
		Lanbedex				= 0x00000001,		// Lanbedex Product
		Poisk					= 0x00000002,		// Poisk Product
		KanTan					= 0x00000003,		// KanTan Product
		Coal					= 0x00000004		// Core Product for Coal users
	};							// End of enum

	/// <summary>
	/// These are ushort, but the native functions take a uint AppId, so cast them before the call.
	/// </summary>
	public enum ApplicationIDs : ushort
	{							// PAYU Application IDs, used for recharging
		Lanbedex			= 0x019b, 				// Lanbedex
		GBIS				= 0x01a5, 				// GBIS
		Dralelix				= 0x01af,				// Dralelix
		DOME				= 0x01b9				// DOME
		
	};							// End of enum

	// -------------------------------------------------------------------------
	// Function declarations
	// -------------------------------------------------------------------------
	[DllImport("PAYUUtilities_client.dll", CharSet = CharSet.Auto)]
	public static extern bool marxInfo(out short numberOfDongles, out uint BoxName);

	[DllImport("PAYUUtilities_client.dll", CharSet = CharSet.Auto)]
	public static extern bool marxFindPAYUDongles(out uint MMBoxName, out uint GBISBoxName);

	[DllImport("PAYUUtilities_client.dll", CharSet = CharSet.Auto)]
	public static extern bool marxGetPAYUInfo(uint AppId, uint BoxName, 
								out uint MinutesRemaining);
	
	/// <summary>
	/// RechargeData is passed as a pointer to the array's first element. The caller allocates it,
	/// and RechargeDataSize returns how many bytes the native side wrote.
	/// </summary>
	[DllImport("PAYUUtilities_client.dll", CharSet = CharSet.Auto)]
	public static extern bool marxGeneratePAYURecharge(uint BoxName, uint AppId, 
								uint MinutesRemaining, [MarshalAs(UnmanagedType.LPArray)] byte[] RechargeData,
								out uint RechargeDataSize);

	[DllImport("PAYUUtilities_client.dll", CharSet = CharSet.Auto)]
	public static extern bool marxApplyPAYURecharge(uint BoxName, [MarshalAs(UnmanagedType.LPArray)] byte[] RechargeData, 
								uint RechargeDataSize, out int errornum);

	/// <summary>
	/// LicenceId must hold at least LICENSE_ID_SIZE bytes, because the native side fills a
	/// fixed-size buffer.
	/// </summary>
	[DllImport("PAYUUtilities_client.dll", CharSet = CharSet.Auto)]
	public static extern bool marxGetPAYUDongleInfo(uint BoxName, uint AppId,
													out uint ProductId,
													out uint ProductModules,
													[MarshalAs(UnmanagedType.LPArray, SizeConst = LICENSE_ID_SIZE)] byte [] LicenceId,
													out uint MinutesRemaining);

	/// <summary>
	/// Only static members, so no instance is ever created.
	/// </summary>
	private PAYU_Utilities()
	{
	}

	/// <summary>
	/// Builds a comma-separated list of the Lanbedex module bits set in Modules. For example,
	/// 0x00000003 gives "Core, Plotting". Bits above 0x40 are ignored.
	/// </summary>
	public static string ConvertModulesToString(uint Modules)
	{		// Start of ConvertModulesToString
		string	modules;

		// Only the Core bit replaces this text. Every other bit is appended to whatever is already
		// there.
		modules = "None";

		if ((Modules & (uint) LanbedexModules.Core) != 0)
			modules = "Core";
		if ((Modules & (uint) LanbedexModules.Plotting) != 0)
			modules += ", Plotting";
		if ((Modules & (uint) LanbedexModules.Exploration) != 0)
			modules += ", Exploration";
		if ((Modules & (uint) LanbedexModules.Wireframing) != 0)
			modules += ", Wireframing";
		if ((Modules & (uint) LanbedexModules.ResourceEstimation) != 0)
			modules += ", Resource Estimation";
		if ((Modules & (uint) LanbedexModules.Surveying) != 0)
			modules += ", Surveying";
		if ((Modules & (uint) LanbedexModules.Mining) != 0)
			modules += ", Mining";

		return modules;
	}		// End of ConvertModulesToString

}           // End of PAYU_Utilities
}
