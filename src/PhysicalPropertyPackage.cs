using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// Phases calculated by a physical property package
	/// </summary>
	[Guid("C840EB82-3E41-4A75-A551-B4D7D385103A"),
	ComVisible(true)]
	public enum CalculatedPhasesEnum
	{
		/// <summary>
		/// Used to let the thermo manager's flash procedure determine
		/// which phase to calculate based on the estimation of a phase
		/// boundary.
		/// </summary>
        Variable = 0,
		/// <summary>
		/// Vapour only
		/// </summary>
        Vapour = 1,
		/// <summary>
		/// Liquid only
		/// </summary>
        Liquid = 2,
		/// <summary>
		/// Vapour and liquid
		/// </summary>
		VapourLiquid = 3,
		/// <summary>
		/// Vapour, liquid and liquid
		/// </summary>
		VapourLiquidLiquid = 4
    }

    /// <summary>
    /// Define different kinds of package used. So based on the choice it will create the 
    /// package type.
    /// </summary>
    [Guid("1B9AB294-5DD0-489E-8CDE-B924FC4C73B7")]
    public enum IPPPOptionalPackageBaseEnum
    {
        ///<summary>
        /// Not yet set
        ///</summary>
        Unknown = -1,

        ///<summary>
        /// Default no parameter constructor
        ///</summary>
        Default = 0,

        /// <summary>
        /// Using the TPP implementation of the Simple Generic property package.
        /// </summary>
        COMThermoPureComp = 1,

        ///<summary> uses Multiflash term or component - Unsupported
        /// </summary>
        MultiflashThroughCOMThermo = 2,

        /// <summary> uses aspen property term or AspenProp component - Unsupported
        /// </summary>
        AspenProperty = 3 ,

        ///<summary> uses flarenet property temr or flarenet property component
        ///</summary>
        FlarenetProperty = 4,

        ///<summary> Using the NEL_40 property package with a COMTHERMO to perform the flash calculations 
        ///</summary>
        NEL40WithCOMThermo = 11,

        ///<summary> Black oil package through COMThermo.
        ///</summary>
        COMThermoBlackOil = 101
    }
    
	/// <summary>
	/// Multiflash specific input interface
	/// </summary>
	[Guid("ADD2D64E-C692-40F0-B9BA-8C14263EF921")]
	public interface IPPPWithMultiflashThroughCOMThermo:IPPPWithCOMThermoBase
	{
		/// <summary>
		/// Create a copy of the PPP from argument PPP object.
		/// This copy procedure allows copying of PPP when parent stream does not share
		/// the same thermo system as this PPP
		/// </summary>
		void Copy(object HysysSecurity, object propertyManager,
			object compoundCollection, IFlowStream Stream);

		/// <summary>
		/// Set the version of the Multiflash executage to run
		/// </summary>
		string MultiflashVersion{set;}

		/// <summary>
		/// Set Multiflash thermodynamic model for interface.
		/// </summary>
		MultiflashThermodynamicPropertyModelEnum ThermodynamicPropertyModel {get;set;}

		/// <summary>
		/// Set Multiflash transport model for interface.
		/// </summary>
		MultiflashTransportPropertyModelEnum TransportPropertyModel {get;set;}

	} // interface IPPPWithMultiflashThroughCOMThermo

}
