/*
 * Connects the stream-based physical property package to a COM thermodynamics engine. It creates
 * and wires the engine's compound collection, phase collection, flash manager,
 * interaction-parameter manager and property manager. It builds the compound list from a flow
 * stream or from saved XML strings, then runs flashes and writes the results back into the stream.
 * A flash runs Check (validation), then SetComposition (mole fractions into the engine's total
 * phase, sets mReady), then SetParameters and DoFlash (unit conversion and flash), then
 * UpdateStream and EvaluatePhaseProperties (equilibrium phases back into the stream). Calls share
 * state such as mBasicPhase, which each step repoints, mComponents, mReady and mLastStreamID.
 */
namespace BelneLia.Hydraulics.PropertyUtilities
{
  using System;
  using System.Text;
  using System.Diagnostics;
  using BelneLia.Components.Utilities;
  using BelneLia.Interop.ThContainers;
  using BelneLia.Interop.ThFlashManager;
  using BelneLia.Interop.ThIPManager;
  using BelneLia.Interop.ThPropManager;
  using BelneLia.Interop.ThUtility;
  using BelneLia.Interop.ThFlash;
  using BelneLia.Interop.ZenrevikXML;
  using BelneLia.Interop.ZenrevikEstimator;
  using System.Runtime.InteropServices;
  using IRealArrayDisp = BelneLia.Interop.ThUtility.IRealArrayDisp;

  /// <summary>
  /// This class defines an abstract physical property package class which allows the use of the Cape Open interface as code.
  /// </summary>
  [ Guid( "A7897C65-B734-481F-8235-524B1C2316C8" )]
  [ ProgId( "BelneLia.Hydraulics.PropertyUtilities.PPPCOMThermoBaseBase" )]
  [ ClassInterface( ClassInterfaceType.None ), ComVisible( false ) ]
  public abstract class ImpIPPPWithCOMThermoBase : AHPhysicalPropertyPackageBase, IPPPWithCOMThermoBase
  {
    public abstract void InitFromCTF( string ctfPath, IFlowStream stream );
    /// <summary>
    /// Subclasses choose the package; InitFromStream refuses to run until mIsPPSet is true, and
    /// nothing in this class sets it to true.
    /// </summary>
    public abstract void SetPropertyPackageByEnum( PropertyPackage PP );
    public abstract void SetPropertyPackageByName( string name );
    /// <summary>
    /// Property package for COM Thermo object.
    /// </summary>
    protected IBasicPhase mBasicPhase; //phase
    /// <summary>
    /// Compound order must match the stream's component order, because Validate, setCompoundInfo
    /// and SetComposition all pair them by index.
    /// </summary>
    protected COTHCompoundCollectionClass mCompoundCollection; //compound container
    protected IFlashManager mFlashManager; //flash
    protected string mFlashOptions; //flash options string
    /// <summary>
    /// Engine property IDs are looked up by name in GetPropertyID and stay 0 until it runs, so
    /// GetPropertyID must run before any EvaluatePhaseProperty call that uses them.
    /// </summary>
    protected int mID_Cp;
    protected int mID_Cv;
    protected int mID_H;
    protected int mID_MV;
    protected int mID_MW;

    protected int mID_P;
    protected int mID_S;
    protected int mID_ST;
    protected int mID_T;
    protected int mID_TC;
    protected int mID_VIS;
    /// <summary>
    /// EvaluatePhaseProperties evaluates sonic velocity only when this ID is positive.
    /// </summary>
    protected int mID_SV;
    /// <summary>
    /// These two IDs are the with-respect-to variables given to AddDerivativeProp in
    /// getDerivatives; getPropertyIDByType also returns them for the two density-derivative
    /// property types.
    /// </summary>
    protected int mID_dTemperature;
    protected int mID_dPressure;
    protected IIPManager mIPM; //ipmgr
    protected IPhaseCollection mPhaseCollection; //phase container
    /// <summary>
    /// Enumeration id for Thermo properties
    /// </summary>

    protected COTHPropertyEnumerationRegistry mPER = new COTHPropertyEnumerationRegistryClass(); //property registry
    /// <summary>
    /// InitComThermoObjects creates it, and PropertyPackageSetup replaces it when mPropPkgSet is
    /// already true; mThermoProperty and the extension-handler views are casts of whichever
    /// instance is current.
    /// </summary>
    protected COTHPropertyManagerClass mPropertyManager; //property mgr

    /// <summary>
    /// Selects PropertyPackageSetup's branch: true builds a new property manager with
    /// SetPropertyModel, false only calls SetPropModelCreatePropObjects on the existing one.
    /// </summary>
    protected bool mPropPkgSet; //property

    /// <summary>
    /// Ends in a backslash (set in InitComThermoObjects), so AppendToThermoPath can add a bare file
    /// name.
    /// </summary>
    protected string mThermoPath;
    protected string mDatabasePath;

    protected IThermoProperty mThermoProperty;
    protected IFlashProperties mFlashProperties;
    protected IFlashControl mFlashControl;
    protected bool mIsPPSet;
    /// <summary>
    /// True after InitFromStrings has loaded the engine from XML; InitComponents then neither
    /// resets nor adds compounds, and InitFromStream rebuilds all engine objects from scratch.
    /// </summary>
    protected bool mIsInitFromStrings;
    /// <summary>
    /// Set only when InitFromStrings read a compound collection; nullify clears it, and
    /// InitComponents repopulates the collection from the stream only while it is false or
    /// mIsInitFromStrings is true.
    /// </summary>
    protected bool ccPopulated;
    /// <summary>
    /// Makes InitDefaults run once per instance, so a later Initialise keeps settings changed after
    /// construction.
    /// </summary>
    private bool mIsDefaultsInit;

    /// <summary>
    /// Flash levels from which transport properties, sonic velocity and derivatives are evaluated.
    /// </summary>
    protected const FlashCalculationLevelEnum FlashLevelTransport = FlashCalculationLevelEnum.FullSet;
    protected const FlashCalculationLevelEnum FlashLevelSonic = FlashCalculationLevelEnum.FullWithSonicVelocity;
    protected const FlashCalculationLevelEnum FlashLevelDerivative = FlashCalculationLevelEnum.FullWithDerivativeCalculation;

    #region Default Constructor

    /// <summary>
    /// Creates no engine objects; they come from Initialise or one of the Init methods.
    /// </summary>
    public ImpIPPPWithCOMThermoBase()
    {
    }

    #endregion Default Constructor

    #region Master Constructor

    /// <summary>
    /// Only a master instance builds its engine objects here; for other instances
    /// InitComThermoObjects first registers licenses, which happens only when Initialise is called
    /// later.
    /// </summary>
    internal ImpIPPPWithCOMThermoBase( bool master ) : base()
    {
      try
      {
        mIsMaster = master;

        if( mIsMaster )
        {
          Initialise();
        }
      }
      catch( Exception e )
      {
        throw e;
      }
    }

    #endregion Master Constructor

    #region Methods

    #region Implementation

    /// <summary>
    /// Initialises the com thermo objects and create phase objects for flashing.
    /// </summary>
    public virtual void Initialise()
    {
      try
      {
        // Engine objects are created before defaults, and a second Initialise call recreates them
        // but keeps the defaults already set.
        InitComThermoObjects();

        if( !mIsDefaultsInit )
        {
          InitDefaults();
        }

        // Clearing the list makes the next InitComponents or getComponentsFromCOMThermo call
        // rebuild it before GetPhaseMolWt or Validate can use it.
        mComponents = null;
      }
      catch( Exception e )
      {
        throw e;
      }
    }

    /// <summary>
    /// Initialises objects with information from a flow stream.
    /// </summary>
    /// <param name="Stream"></param>
    public virtual void InitFromStream( IFlowStream Stream )
    {
      try
      {
        if( !mIsPPSet )
        {
          // Any exception, including this one, reaches the caller wrapped as "InitFromStream
          // Failure".
          throw new Exception( "Please set up property package first before you initialising from stream. " +
            "It is order dependent for the time being. " );
        }

        // After InitFromStrings the engine objects came from XML, so they are discarded and
        // rebuilt here from the stream.
        if( mIsInitFromStrings )
        {
          mIsInitFromStrings = false;

          // InitComThermoObjects overwrites mFlashOptions with the default options file and
          // nullify drops the engine objects, so the package names and flash options are saved
          // first and restored afterwards.
          string sLiquidPkg = mLiquidPkg;
          string sVapourPkg = mVapourPkg;
          string sFlashOptions = mFlashOptions;

          nullify();

          InitComThermoObjects();

          // Setting this true before PropertyPackageSetup makes it create a new property manager
          // and apply the saved vapour and liquid models.
          mPropPkgSet = true;
          mLiquidPkg = sLiquidPkg;
          mVapourPkg = sVapourPkg;
          mFlashOptions = sFlashOptions;

          PropertyPackageSetup();
        }

        // nullify cleared ccPopulated, so InitComponents resets the compound collection and
        // refills it from the stream.
        InitComponents( Stream );
      }
      catch( Exception e )
      {
        throw new Exception( "InitFromStream Failure", e );
      }
    }

    /// <summary>
    /// Compares the stream's overall phase with mComponents, first by count and then by ID at each
    /// index, so the same compounds in another order count as a change: stored IDs [1, 2] against
    /// stream IDs [2, 1] return false.
    /// </summary>
    public virtual bool Validate( IFlowStream Stream )
    {
      int i = ( int )ERROR.INIT;
      int iCount = ( int )ERROR.INIT;
      int iStreamCount = ( int )ERROR.INIT;
      IPhase phs = null;

      try
      {
        phs = Stream.GetPhaseByType( PhaseType.Overall );
        iStreamCount = phs.NumberOfCompounds;
        try
        {
          // A null mComponents throws here.
          iCount = mComponents.GetUpperBound( 0 ) + 1;
        }
        catch( Exception e )
        {
          // In ThrowException mode the failure is rethrown; in other modes iCount stays ERROR.INIT
          // and the count comparison below decides the result.
          iCount = ( int )ERROR.INIT;

          if( mChangedComps == ChangedComponentsActionEnum.ThrowException )
          {
            throw e;
          }
        }

        if( iCount != iStreamCount )
        {
          return ( false );
        }

        for( i = 0; i < iCount; i++ )
        {
          if( mComponents[ i ].ID != phs.GetComponent( i ).ID )
          {
            return ( false );
          }
        }

        return ( true );
      }
      catch( Exception e )
      {
        throw e;
      }
    }

    /// <summary>
    /// Property that controls whether flow streams containing compositions are valadated.
    /// </summary>
    public bool ValidateFlowStreamByComposition
    {
      get
      {
        try
        {
          return mValidateFlowStream;
        }
        catch( Exception e )
        {
          throw e;
        }
      }
      set
      {
        try
        {
          mValidateFlowStream = value;

          // The two settings are coupled: switching validation on makes Check rebuild components
          // when the list changed, and switching it off selects ThrowException, the same pairing
          // InitDefaults starts with.
          if( value )
          {
            mChangedComps = ChangedComponentsActionEnum.ReInitComThermo;
          }
          else
          {
            mChangedComps = ChangedComponentsActionEnum.ThrowException;
          }
        }
        catch( Exception e )
        {
          throw e;
        }
      }
    }

    /// <summary>
    /// Restores the engine from the four strings GetCOMThermoStrings produces; an empty string
    /// skips its part, and the extension strings also treat "Empty" as no data.
    /// </summary>
    public virtual void InitFromStrings(
      string sPropertyMgr,
      string sCompoundCollection,
      string sExtPackageDef,
      string sExtFlashDef,
      IFlowStream stream )
    {
      try
      {
        // Starts from new engine objects, so no package or compound list from an earlier setup
        // survives; the XML is then read into these objects.
        nullify();

        InitComThermoObjects();

        XMLParser xmlParser = new ZenrevikStreamingXMLParserClass();
        XMLParserClient xmlParserClient;
        ICOMExtensionHandler ICOMExtHandler = this.mPropertyManager;

        // Initialise Prop Mgr
        if( sPropertyMgr != "" )
        {
          // The property manager is read as an XML parser client; the client reference is dropped
          // after each read.
          xmlParserClient = mPropertyManager as XMLParserClient;
          xmlParser.ReadText( sPropertyMgr, xmlParserClient, false, false );
          xmlParserClient = null;
        }

        // Initialise Compounds
        if( sCompoundCollection != "" )
        {
          xmlParserClient = mCompoundCollection as XMLParserClient;
          xmlParser.ReadText( sCompoundCollection, xmlParserClient, false, false );
          xmlParserClient = null;

          // Marks the collection as filled so InitComponents does not add compounds again; the
          // phase collection is finalised with 3 phases, as InitComponents does.
          ccPopulated = true;

          mPhaseCollection.Finalize( mCompoundCollection,
            3,
            ( int )tagGenPhaseTypeEnum.GENPHASETYPEENUM_GENERIC );
        }

        // Initialise Extensions
        if( sExtPackageDef != "" && sExtPackageDef != "Empty" )
        {
          // PkgRecall reports through bIsHysys, whose value is not used afterwards.
          bool bIsHysys = false;
          ICOMExtHandler.PkgRecall( sExtPackageDef, ref bIsHysys );
        }

        if( sExtFlashDef != "" && sExtFlashDef != "Empty" )
        {
          ICOMExtHandler.FlashRecall( sExtFlashDef );
        }

        // From here on, a later InitFromStream discards these objects and rebuilds them from the
        // stream.
        mIsInitFromStrings = true;

        if( ( sExtPackageDef != "" && sExtPackageDef != "Empty" ) ||
          ( sExtFlashDef != "" && sExtFlashDef != "Empty" ) )
        {
          ( ( ICOTHHysysSecurity )this.mPropertyManager ).PutApplicationInterface( this.mHysysSecurity );

          byte UseExPkg = 0;
          byte UseExFlash = 0;

          ICOMExtHandler.UseExtendedPropPkg( ref UseExPkg );
          ICOMExtHandler.UseExtendedFlash( ref UseExFlash );

          bool bUseExtFlash = ( UseExFlash == 1 ) ? true : false;
          int bUseExtPropPkg = ( UseExPkg == 1 ) ? 1 : 0;

          if( bUseExtPropPkg != 0 )
          {
            int bIsPackSetup = 0;

            ICOMExtHandler.IsPkgSetup( ref bIsPackSetup );

            if( bIsPackSetup != 0 )
            {
              throw new Exception( "Property package not properly set up" );
            }
          }

          if( bUseExtFlash == true )
          {
            // GetExtendedFlash returns the flash as a plain object, which is cast to
            // IExtendedFlash; SetupFlash is called with 0 and null, and any nonzero error code
            // raises.
            object thingy = new object();
            int bIsFlashSetup = 0;

            ICOMExtHandler.GetExtendedFlash( ref thingy );

            IExtendedFlash mExtendedFlash = thingy as IExtendedFlash;
            int ErrorCode = 0;

            //ERROR.SUCCESS
            mExtendedFlash.SetupFlash( 0, null, ref ErrorCode );

            if( ErrorCode != 0 )
            {
              throw new Exception( "Error in setting up flash." );
            }

            ICOMExtHandler.IsFlashSetup( ref bIsFlashSetup );

            if( bIsFlashSetup != 0 )
            {
              throw new Exception( "Flash not properly set up" );
            }
          }
        }

        // Add PropertyID incase it was missing
        GetPropertyID();
        // The stream must already have as many components as the restored collection;
        // getComponentsFromCOMThermo then fills mComponents and writes names, IDs and molecular
        // weights into the stream.
        getComponentsFromCOMThermo( stream );
      }
      catch( Exception e )
      {
        throw new Exception( "InitFromStrings failed. ", e );
      }
    }

    /// <summary>
    /// Produces the inputs InitFromStrings accepts: the property manager and compound collection as
    /// XML, plus extension package and flash definitions that stay "Empty" when there is no
    /// extension handler.
    /// </summary>
    public void GetCOMThermoStrings(
      out string sPropertyMgr,
      out string sCompoundCollection,
      out string sExtPackageDef,
      out string sExtFlashDef )
    {
      ICOMExtensionHandler ICOMExtHandler = null;
      BelneLia.Interop.ThPropManager.IXMLStore ComThermoStore = null;
      BelneLia.Interop.ThContainers.IXMLStore PropertyStore = null;

      try
      {
        // The two StoreAsXML calls come from different interop namespaces, hence the two store
        // variables.
        ComThermoStore = mPropertyManager;
        sPropertyMgr = ComThermoStore.StoreAsXML();


        PropertyStore = mCompoundCollection;
        sCompoundCollection = PropertyStore.StoreAsXML();

        try
        {
          ICOMExtHandler = mPropertyManager;
        }
        catch( Exception e )
        {
          LogMessage( MessageLogType.Normal, "PP is not extensioned. " + e.Message );
          ICOMExtHandler = null;
        }

        sExtPackageDef = "Empty";
        sExtFlashDef = "Empty";

        if( ICOMExtHandler != null )
        {
          ICOMExtHandler.PkgSave( ref sExtPackageDef );
          ICOMExtHandler.FlashSave( ref sExtFlashDef );
        }
      }
      catch( Exception e )
      {
        throw new Exception( "GetCOMThermoStrings failed. ", e );
      }
    }

    public override double CalculateBubblePoint( IFlowStream Stream, double Pressure )
    {
      IPhase Phs = null;

      try
      {
        // With validation on, this can rebuild the components from the stream before flashing.
        this.Check( Stream );

        Phs = Stream.GetPhaseByID( 0 );

        this.SetComposition( Phs );
        // A PV flash at vapour fraction 0 leaves the bubble temperature in the total phase that
        // SetParameters located as mBasicPhase; the pressure is scaled by 0.001 before it reaches
        // the engine.
        this.SetFlash( FlashType.PVFlash, Pressure, 0.0 );

        return ( mBasicPhase.Temperature );
      }
      catch( Exception e )
      {
        throw new Exception( "CalculateBubblePoint failed. ", e );
      }
    }

    public override double CalculateDewPoint( IFlowStream Stream, double Pressure )
    {
      IPhase Phs = null;

      try
      {
        this.Check( Stream );

        Phs = Stream.GetPhaseByID( 0 );

        this.SetComposition( Phs );
        // Vapour fraction 1 gives the dew temperature by the same route as CalculateBubblePoint.
        this.SetFlash( FlashType.PVFlash, Pressure, 1.0 );

        return ( mBasicPhase.Temperature );
      }
      catch( Exception e )
      {
        throw new Exception( "CalculateDewPoint failed. ", e );
      }
    }

    /// <summary>
    /// Flashes the stream's composition in the engine and reads one property of the total phase or
    /// of the phase of the given type, in the units EvaluatePhaseProperties gives the stream. The
    /// stream itself is not changed.
    /// </summary>
    public override double CalculateProperty( IFlowStream Stream, PropertyType RT, PhaseType PT, FlashType FT, double data1, double data2 )
    {
      IEnumeratedPropertyContainer PCon = null;
      IBasicPhase EqPhase = null;
      double dMW = ( double )ERROR.INIT;
      double dValue = ( double )ERROR.INIT;
      int iID = ( int )ERROR.INIT;
      int i = ( int )ERROR.INIT;

      try
      {
        this.Check( Stream );

        this.SetComposition( Stream.GetPhaseByID( 0 ) );
        // Unlike FlashStream, no UpdateStream follows, so results stay in the engine's phases.
        this.DoFlash( FT, data1, data2 );

        if( PT == PhaseType.Overall )
        {
          // Overall reads the engine's total molar phase, so no phase-fraction test applies.
          EqPhase = mPhaseCollection.LocatePhase( tagPhaseTypeEnum.PHASETYPEENUM_TOTALMOLAR, 0 ) as IBasicPhase;
        }
        else
        {
          // Scans the three equilibrium phases in order and takes the first with a positive
          // fraction whose type maps to PT; when none matches, an exception names the missing
          // phase type.
          for( i = 0; i < 3 && EqPhase == null; i++ )
          {
            mBasicPhase = mPhaseCollection.GetEquilibriumPhase( i ) as IBasicPhase;

            if( mBasicPhase.PhaseFraction > 0.0 && ToPhaseType( mBasicPhase.PhaseType ) == PT )
            {
              EqPhase = mBasicPhase;
            }
          }

          if( EqPhase == null )
          {
            throw new Exception( "No " + PT.ToString() + " phase at the flash conditions." );
          }
        }

        mBasicPhase = EqPhase;
        PCon = mBasicPhase as IEnumeratedPropertyContainer;
        // dMW is the mole-fraction-weighted molecular weight of the chosen phase, built from
        // mComponents.
        dMW = GetPhaseMolWt();
        iID = getPropertyIDByType( RT );

        mThermoProperty.EvaluatePhaseProperty( iID, mBasicPhase );
        dValue = ( double )PCon.GetPropertyValue( iID );

        // Density comes from molar volume: dMW 18 and molar volume 0.018 give 1000; per-mole
        // enthalpy, entropy, Cp and Cv are divided by dMW and multiplied by 1000, so 0.5 with dMW
        // 18 gives about 27.78.
        switch( RT )
        {
          case PropertyType.Density:
            return ( dMW / dValue );
          case PropertyType.Enthalpy:
          case PropertyType.Entropy:
          case PropertyType.Cp:
          case PropertyType.Cv:
            return ( dValue / dMW * 1000 );
          case PropertyType.SurfaceTension:
          case PropertyType.Viscosity:
            return ( dValue / 1000 );
          // Conductivity, sonic velocity and the derivative IDs return the engine value unchanged.
          default:
            return ( dValue );
        }
      }
      catch( Exception e )
      {
        throw new Exception( "CalculateProperty failed. ", e );
      }
    }

    public override double CalculateSurfaceTension( IFlowStream Stream, PhaseType PT, FlashType FT, double data1, double data2 )
    {
      try
      {
        return ( CalculateProperty( Stream, PropertyType.SurfaceTension, PT, FT, data1, data2 ) );
      }
      catch( Exception e )
      {
        throw new Exception( "CalculateSurfaceTension failed. ", e );
      }
    }

    public override void FlashStream( IFlowStream Stream, FlashType FT, double data1, double data2 )
    {
      IPhase Phs = null;

      try
      {
        // The full check runs only for a new stream or in ThrowException mode; it leaves
        // mCheckDisable set, so the next one-argument Check skips validation once.
        if( Stream.StreamID != mLastStreamID || 
          mChangedComps == ChangedComponentsActionEnum.ThrowException )
        {
          Check( Stream, true );
        }

        Phs = Stream.GetPhaseByID( 0 );

        // The composition is always copied in before the reflash, so mReady is true when DoFlash
        // runs.
        SetComposition( Phs );
        ReflashStreamWithSameComposition( Stream, FT, data1, data2 );
      }
      catch( Exception e )
      {
        throw new Exception( "FlashStream Failed", e );
      }
    }

    public override void ReflashStreamWithSameComposition( IFlowStream Stream, FlashType FT, double data1, double data2 )
    {
      double flsh = ( double )ERROR.INIT;
      int i = ( int )ERROR.INIT;
      int iCount = ( int )ERROR.INIT;
      string s;

      try
      {
        // The base implementation runs first; the engine flash below runs only when mDoFlash is
        // true afterwards and the stream is not black oil.
        base.ReflashStreamWithSameComposition( Stream, FT, data1, data2 );

        IBlackOilStream Stream2 = Stream as IBlackOilStream;
        if( mDoFlash == true && ( !Stream2.IsBlackOil ) )
        {
          // After InitComponents or getComponentsFromCOMThermo mReady is false, so the composition
          // is loaded here before flashing.
          if( mReady == false )
          {
            SetComposition( Stream.GetPhaseByID( 0 ) );
          }

          DoFlash( FT, data1, data2 );
          // mLastStreamID lets FlashStream skip the full check for the same stream next time.
          UpdateStream( Stream, true ); //full set for now
          mLastStreamID = Stream.StreamID;

          // Any difference between target and result is logged (at Fine level) when it is above
          // 0.001 relative; for example, target 100 and result 99.8 give 0.002. The stream's value
          // is then set to the exact target.
          switch( FT )
          {
            case FlashType.PHFlash:
              flsh = Stream.GetPhaseByID( 0 ).Enthalpy.Value;

              if( data2 != flsh )
              {
                if( Math.Abs( data2 ) > flsh )
                {
                  if( Math.Abs( ( flsh - data2 ) / data2 ) > 0.001 )
                  {
                    LogMessage( MessageLogType.Fine, "Inaccurate PH Flash" );
                  }
                }
                else
                {
                  if( Math.Abs( ( flsh - data2 ) / flsh ) > 0.001 )
                  {
                    LogMessage( MessageLogType.Fine, "Inaccurate PH Flash" );
                  }
                }
              }

              Stream.GetPhaseByID( 0 ).Enthalpy.Value = data2;
              break;
            case FlashType.PSFlash:
              flsh = Stream.GetPhaseByID( 0 ).Entropy.Value;

              if( data2 != flsh )
              {
                if( Math.Abs( data2 ) > Math.Abs( flsh ) )
                {
                  if( Math.Abs( ( flsh - data2 ) / data2 ) > 0.001 )
                  {
                    LogMessage( MessageLogType.Fine, "Inaccurate PS Flash" );
                  }
                }
                else
                {
                  if( Math.Abs( ( flsh - data2 ) / flsh ) > 0.001 )
                  {
                    LogMessage( MessageLogType.Fine, "Inaccurate PS Flash" );
                  }
                }
              }

              Stream.GetPhaseByID( 0 ).Entropy.Value = data2;
              break;
            case FlashType.PVFlash:
              flsh = Stream.GetPhaseByID( 0 ).MolarVapourFraction.Value;

              if( data2 != flsh )
              {
                // When the result is 0 the target is the divisor, and it cannot be 0 here because
                // it differs from the result.
                if( flsh == 0.0 )
                {
                  if( Math.Abs( ( flsh - data2 ) / data2 ) > 0.001 )
                  {
                    LogMessage( MessageLogType.Fine, "Inaccurate PV Flash" );
                  }
                }
                else
                {
                  if( Math.Abs( ( flsh - data2 ) / flsh ) > 0.001 )
                  {
                    LogMessage( MessageLogType.Fine, "Inaccurate PV Flash" );
                  }
                }
              }

              Stream.GetPhaseByID( 0 ).MolarVapourFraction.Value = data2;
              break;
            default:
              break;
          }
        }
      }
      catch( Exception e )
      {
        // flsh is still ERROR.INIT in the "Calc" line when the failure came before the comparison.
        if( mLog != null )
        {
          LogMessage( MessageLogType.Error, "Flash Failure" );

          s = "Flash Type = " + FT.ToString();
          LogMessage( MessageLogType.Error, s );

          s = "Data1 = " + data1.ToString( "0.00000" );
          LogMessage( MessageLogType.Error, s );

          s = "Data2 = " + data2.ToString( "0.00000" );
          LogMessage( MessageLogType.Error, s );

          s = "Calc = " + flsh.ToString( "0.00000" );
          LogMessage( MessageLogType.Error, s );

          iCount = Stream.GetPhaseByID( 0 ).ComponentMoleFractions.Count;

          for( i = 0; i < iCount; i++ )
          {
            s = "Comp = " + ( i + 1 ).ToString() + " : Mole Fraction = " +
              Stream.GetPhaseByID( 0 ).ComponentMoleFractions[ i ].Value.ToString( "0.000000000" );

            LogMessage( MessageLogType.Error, s );
          }
        }

        throw new Exception( "ReflashStreamWithSameComposition Failed", e );
      }
    }

    protected void nullify()
    {
      // Clears the engine references and both population flags, so the next init starts from new
      // objects; mBasicPhase and mPER are kept.
      this.mPropertyManager = null;
      this.mFlashManager = null;
      this.mThermoProperty = null;
      this.mIPM = null;
      this.mPhaseCollection = null;
      this.mCompoundCollection = null;
      this.mIsInitFromStrings = false;
      this.ccPopulated = false;
    }          
    #endregion Main Methods      

    #region Sub-Methods


    /// <summary>
    /// Copies each compound's molecular weight (at 273.15 and 101325.0) from the engine collection
    /// into the stream's overall phase and into mComponents by index, then checks that the IDs
    /// agree.
    /// </summary>
    protected void setCompoundInfo( IFlowStream s )
    {
      COTHCompound hysysCompound = null;
      int iError = ( int )ERROR.SUCCESS;
      int iCount = mCompoundCollection.NumberOfCompounds;

      if( mComponents == null )
      {
        // The array is allocated only when null; an existing array is reused, and only its null
        // slots get new Component objects.
        mComponents = new IComponent[ iCount ];
      }

      double dMolecularWeight = 0;
      try
      {
        IPhase s_o = s.GetPhaseByType( PhaseType.Overall );

        for( int i = 0; i < iCount; i++ )
        {
          hysysCompound = mCompoundCollection.get_Compound( i ) as COTHCompound;

          dMolecularWeight = ( ( IBasicCompound )hysysCompound ).get_MW( 273.15, 101325.0, tagExtrapolationEnum.EXTRAPOLATIONENUM_COMCALCPK, out iError );
          s_o.GetComponent( i ).MolecularWeight.Value = dMolecularWeight;


          if( mComponents[ i ] == null )
          {
            mComponents[ i ] = new Component();
          }

          mComponents[ i ].MolecularWeight.Value = dMolecularWeight;

          // The ID check runs after that index's molecular weight has been written, so a mismatch
          // leaves earlier writes in place.
          if( s_o.GetComponent( i ).ID != ( ( IBasicCompound )hysysCompound ).ZenrevikID )
          {
            throw new Exception( "Components in flow stream do not match those in stored compound collection." );
          }
        }
      }
      catch( Exception e )
      {
        throw new Exception( "setCompoundInfo failed. ", e );
      }
    }

    /// <summary>
    /// With mThermoPath ending in "models\", passing "x.xml" gives "...\models\x.xml"; no separator
    /// is added.
    /// </summary>
    protected string AppendToThermoPath( string FileName )
    {
      try
      {
        StringBuilder rVal = new StringBuilder( mThermoPath );
        return ( rVal.Append( FileName ).ToString() );
      }
      catch( Exception e )
      {
        throw e;
      }
    }

    protected override void Check( IFlowStream Stream )
    {
      try
      {
        // mCheckDisable is a one-shot skip: Check(Stream, true) sets it, it suppresses one
        // validation here, and finally clears it whatever happens.
        if( !mCheckDisable )
        {
          if( mValidateFlowStream )
          {
            if( !Validate( Stream ) )
            {
              if( mChangedComps == ChangedComponentsActionEnum.ThrowException )
              {
                throw new Exception( "Component List Has Changed" );
              }

              // In ReInitComThermo mode a changed component list rebuilds the compound collection
              // and mComponents from the stream.
              InitComponents( Stream );
            }
          }
        }
      }
      catch( Exception e )
      {
        throw e;
      }
      finally
      {
        mCheckDisable = false;
      }
    }

    protected override void Check( IFlowStream Stream, bool Disable )
    {
      try
      {
        // Validation runs for a stream other than the last one flashed, or when changed components
        // must raise an error. The disable flag is set afterwards for the next call.
        if( Stream.StreamID != mLastStreamID ||
          mChangedComps == ChangedComponentsActionEnum.ThrowException )
        {
          // Validation runs only if the one-shot skip from an earlier call is not pending.
          if( !mCheckDisable )
          {
            if( mValidateFlowStream )
            {
              if( !Validate( Stream ) )
              {
                if( mChangedComps == ChangedComponentsActionEnum.ThrowException )
                {
                  throw new Exception( "Component List Has Changed" );
                }

                InitComponents( Stream );
              }
            }
          }
        }
      }
      catch( Exception e )
      {
        throw e;
      }
      finally
      {
        // The flag is cleared and then set to Disable, so after this call it equals Disable even
        // when validation threw.
        mCheckDisable = false;

        if( Disable == true )
        {
          mCheckDisable = true;
        }
      }
    }

    /// <summary>
    /// Sets up the combos and actions property flash based on what was set in SetPropertyPackage
    /// </summary>
    /// <param name="FT">Flash Type</param>
    /// <param name="data1">First flash parameter (most units Pascals, Kelvins, or fraction 0 to 1)</param>
    /// <param name="data2">Second flash parameter</param>
    protected virtual void DoFlash( FlashType FT, double data1, double data2 )
    {
      int i = ( int )ERROR.INIT;
      double dComposition = ( double )ERROR.INIT;
      int iIndex = ( int )ERROR.INIT;
      IRealArrayDisp MoleFracs = null;
      string s;

      try
      {
        // mReady is set only by SetComposition and cleared by InitComponents and
        // getComponentsFromCOMThermo. Unlike SetFlash, this path does not reset the phase
        // collection before flashing.
        if( mReady )
        {
          SetParameters( FT, data1, data2 );
          mFlashManager.Flash( mPhaseCollection );
        }
        else
        {
          throw new Exception( "Composition Not Ready" );
        }
      }
      catch( Exception e )
      {
        if( mLog != null )
        {
          LogMessage( MessageLogType.Error, "Flash Failure" );

          s = "Flash Type = " + FT.ToString();
          LogMessage( MessageLogType.Error, s );

          s = "Data1 = " + data1.ToString( "0.000" );
          LogMessage( MessageLogType.Error, s );

          s = "Data2 = " + data2.ToString( "0.000" );
          LogMessage( MessageLogType.Error, s );

          // The logged composition is the engine phase mBasicPhase points at, set by SetParameters
          // to the total phase.
          MoleFracs = mBasicPhase.MolarComposition as IRealArrayDisp;
          iIndex = MoleFracs.Size;

          for( i = 0; i < iIndex; i++ )
          {
            dComposition = MoleFracs.get_IthValue( i );
            s = "Comp = " + ( i + 1 ).ToString() + " : Mole Fraction = " + dComposition.ToString( "0.000000000" );
            LogMessage( MessageLogType.Error, s );
          }
        }

        throw new Exception( "DoFlash Failed", e );
      }
    }

    protected virtual void EvaluatePhaseProperties( IFlowStream Stream, int PhaseID, bool isFullSet )
    {
      IEnumeratedPropertyContainer PCon = null;
      int i = ( int )ERROR.INIT;
      double dComposition = ( double )ERROR.INIT;
      double dMW = ( double )ERROR.INIT;
      int iIndex = ( int )ERROR.INIT;
      IPhase Phs = null;
      IRealArrayDisp MoleFracs = null;
      double TempRealVal = ( double )ERROR.INIT;

      double HBaseValue = 0;

      try
      {
        // PhaseID is the stream slot (1-based from UpdateStream); mBasicPhase must already point
        // at the matching engine phase.
        Phs = Stream.GetPhaseByID( PhaseID );

        PCon = mBasicPhase as IEnumeratedPropertyContainer;
        MoleFracs = mBasicPhase.MolarComposition as IRealArrayDisp;

        // Only the stream's component count is copied, so the engine array must be at least that
        // long.
        iIndex = Phs.NumberOfCompounds;
        for( i = 0; i < iIndex; i++ )
        {
          dComposition = MoleFracs.get_IthValue( i );
          Phs.ComponentMoleFractions[ i ].Value = dComposition;
        }

        // All per-mass conversions below use this stream-phase molecular weight, which is also
        // pushed into the engine phase.
        dMW = Phs.MolecularWeight.Value; //in kgmol/kg

        mBasicPhase.MolecularWeight = dMW;
        // Multiplying by 1000 undoes the 0.001 applied to pressure in SetParameters.
        Phs.Pressure.Value = mBasicPhase.Pressure * 1000; //this mega
        Phs.Temperature.Value = mBasicPhase.Temperature;
        Phs.PhaseType = ToPhaseType( mBasicPhase.PhaseType );
        Phs.MolarFraction.Value = mBasicPhase.PhaseFraction;

        if( Phs.PhaseType == PhaseType.Vapour )
        {
          Phs.MolarVapourFraction.Value = 1.0;
        }
        else
        {
          Phs.MolarVapourFraction.Value = 0.0;
        }

        // Without a full set, only composition, state, type and fractions are written.
        if( isFullSet )
        {
          mThermoProperty.EvaluatePhaseProperty( mID_MV, mBasicPhase );
          TempRealVal = ( double )PCon.GetPropertyValue( mID_MV );

          // A molar volume left at ERROR.INIT erases density, and that also skips internal energy
          // below.
          if( TempRealVal != ( double )ERROR.INIT )
          {
            Phs.Density.Value = dMW / TempRealVal;
          }
          else
          {
            Phs.Density.Erase();
          }
          ((ICOMExtensionHandler)mPropertyManager).GetPropCalcBase("Enthalpy", ref whatBase);

          // HBaseValue is the sum of this phase's mole fractions times hfArray, filled in
          // SetComposition; with the check off it stays 0.
          if (checkHBase == BooleanSwitchEnum.On)
          {
            for (i = 0; i < iIndex; i++)
            {
              dComposition = MoleFracs.get_IthValue(i);
              HBaseValue = HBaseValue + dComposition * hfArray[i];
            }
          }
          else
          {
            HBaseValue = 0;
          }

          mThermoProperty.EvaluatePhaseProperty( mID_H, mBasicPhase );

          // Normal with a nonzero engine base subtracts HBaseValue, IncludeHF with a zero base
          // adds it, and other combinations convert unchanged. For example, engine enthalpy -10,
          // HBaseValue -4, dMW 20 and Normal give (-10 + 4) / 20 * 1000 = -300.
          if (ThermoBase == ThermoBaseEnum.Normal && whatBase != 0)
          {
            Phs.Enthalpy.Value = (mBasicPhase.Enthalpy - HBaseValue) / dMW * 1000; //kJ/kg
          }
          else if (ThermoBase == ThermoBaseEnum.IncludeHF && whatBase == 0 )
          {
            Phs.Enthalpy.Value = (mBasicPhase.Enthalpy + HBaseValue) / dMW * 1000; //kJ/kg
          }
          else
          {
            Phs.Enthalpy.Value = mBasicPhase.Enthalpy / dMW * 1000; //kJ/kg
          }

          mThermoProperty.EvaluatePhaseProperty( mID_S, mBasicPhase );
          Phs.Entropy.Value = mBasicPhase.Entropy / dMW * 1000; //kJ/kgk


          if ( !Phs.Density.IsUnknown )
          {
            // Internal energy is H − P/ρ, computed only when density is known.
            Phs.InternalEnergy.Value = Phs.Enthalpy.Value - ( Phs.Pressure.Value / Phs.Density.Value );
          }

          mThermoProperty.EvaluatePhaseProperty( mID_Cp, mBasicPhase );
          Phs.Cp.Value = mBasicPhase.Cp / dMW * 1000; //kJ/kgK

          // Engine Cv is tried only below the derivative flash level; at that level Cv is left
          // empty for getDerivatives to fill.
          if( mCvSupported && ( this.flashLevel < FlashCalculationLevelEnum.FullWithDerivativeCalculation ))
          {
            try
            {
              mThermoProperty.EvaluatePhaseProperty( mID_Cv, mBasicPhase );
              Phs.Cv.Value = ( double )PCon.GetPropertyValue( mID_Cv ) / dMW * 1000;

              // A Cv above Cp or below 0 counts as failure. The catch sets mCvSupported to false,
              // and later calls below the derivative level use Cp − Rm/dMW instead.
              if( Phs.Cv.Value > Phs.Cp.Value || Phs.Cv.Value < 0 )
              {
                string s = "Cv = " + Phs.Cv.Value.ToString();
                Phs.Cv.Value = RealValue.FEMPTY;
                throw new Exception( s );
              }
            }
            catch( Exception e )
            {
              Console.WriteLine( "Cv is NOT supported By the Property Package", e.Message );
              mCvSupported = false;
            }
          }
          else if( flashLevel >= FlashCalculationLevelEnum.FullWithDerivativeCalculation )
          {
            Phs.Cv.Value = RealValue.FEMPTY;
          }
          else
          {
            Phs.Cv.Value = Phs.Cp.Value - ( PhysicalConsts.Rm / dMW );
          }

          // Surface tension is evaluated only for engine liquid phases and divided by 1000.
          if( mBasicPhase.PhaseType == tagPhaseTypeEnum.PHASETYPEENUM_LIQUID )
          {
            mThermoProperty.EvaluatePhaseProperty( mID_ST, mBasicPhase );
            Phs.SurfaceTension.Value = ( double )PCon.GetPropertyValue( mID_ST ) / 1000; //N/m -> kN/m
          }

          // The transport, sonic and derivative blocks are cumulative by flash level; for example,
          // FullWithSonicVelocity fills conductivity, viscosity and sonic velocity but no
          // derivatives.
          if( flashLevel >= FlashCalculationLevelEnum.FullSet )
          {
            mThermoProperty.EvaluatePhaseProperty( mID_TC, mBasicPhase );
            Phs.Conductivity.Value = ( double )PCon.GetPropertyValue( mID_TC ); //W/mK

            mThermoProperty.EvaluatePhaseProperty( mID_VIS, mBasicPhase );
            Phs.Viscosity.Value = ( double )PCon.GetPropertyValue( mID_VIS ) / 1000; //C7002.2 changed from m2/s to g/cm/sec
          }
          if( flashLevel >= FlashCalculationLevelEnum.FullWithSonicVelocity && mID_SV > 0 )
          {
            mThermoProperty.EvaluatePhaseProperty( mID_SV, mBasicPhase );
            Phs.SonicVelocity.Value = ( double )PCon.GetPropertyValue( mID_SV ); //m/s
          }
          if( flashLevel >= FlashCalculationLevelEnum.FullWithDerivativeCalculation )
          {
            this.getDerivatives( Phs );
          }
        }
      }
      catch( Exception e )
      {
        throw new Exception( "EvaluatePhaseProperties failed. ", e );
      }
    }

    /// <summary>
    /// Writes the engine's equilibrium phases (those with a fraction) into the stream after a flash,
    /// with their properties when isFullSet, and updates the overall phase from them.
    /// </summary>
    protected void UpdateStream( IFlowStream Stream, bool isFullSet )
    {
      IBasicPhase[] EqPhases = new IBasicPhase[ 3 ];
      IBasicPhase EqPhase = null;
      int i = ( int )ERROR.INIT;
      int iCount = 0;
      bool bVapour = false;
      bool bLiquid = false;
      bool bAqueous = false;

      try
      {
        // Only phases with a positive fraction are kept, packed in engine order. If engine phase 0
        // has fraction 0 and phases 1 and 2 are present, they become stream phases 1 and 2.
        for( i = 0; i < 3; i++ )
        {
          EqPhase = mPhaseCollection.GetEquilibriumPhase( i ) as IBasicPhase;

          if( EqPhase.PhaseFraction > 0.0 )
          {
            EqPhases[ iCount++ ] = EqPhase;
            bVapour |= ToPhaseType( EqPhase.PhaseType ) == PhaseType.Vapour;
            bLiquid |= ToPhaseType( EqPhase.PhaseType ) == PhaseType.Liquid;
            bAqueous |= ToPhaseType( EqPhase.PhaseType ) == PhaseType.Aqueous;
          }
        }

        // The phase count and present types are passed on before any phase is written.
        CheckStreamPhases( Stream, iCount, bVapour, bLiquid, bAqueous );

        for( i = 0; i < iCount; i++ )
        {
          // EvaluatePhaseProperties reads from mBasicPhase, so it is repointed for each phase;
          // afterwards it is left on the last present phase.
          mBasicPhase = EqPhases[ i ];
          EvaluatePhaseProperties( Stream, i + 1, isFullSet );
        }

        UpdateOverallPhase( Stream, iCount );
      }
      catch( Exception e )
      {
        throw new Exception( "UpdateStream failed. ", e );
      }
    }

    /// <summary>
    /// The stream's phase type of an engine phase type.
    /// </summary>
    protected static PhaseType ToPhaseType( tagPhaseTypeEnum EngineType )
    {
      // Engine types with no stream counterpart map to UnknownPhase, which UpdateStream's vapour,
      // liquid and aqueous flags never count.
      switch( EngineType )
      {
        case tagPhaseTypeEnum.Vapour:
          return ( PhaseType.Vapour );
        case tagPhaseTypeEnum.PHASETYPEENUM_LIQUID:
          return ( PhaseType.Liquid );
        case tagPhaseTypeEnum.Aqueous:
          return ( PhaseType.Aqueous );
        case tagPhaseTypeEnum.PHASETYPEENUM_TOTALMOLAR:
          return ( PhaseType.Overall );
        default:
          return ( PhaseType.UnknownPhase );
      }
    }

    protected virtual void getDerivatives( IPhase phs )
    {
      IDerivativeHandler BasicHandler = this.mPropertyManager;
      IDerivativeProp DerProp = this.mBasicPhase as IDerivativeProp;

      int mID_drhodP = 0;
      int mID_drhodT = 0;
      int mID_dhdP = 0;
      int mID_dhdT = 0;

      double mRetValue_drhodP = 0;
      double mRetValue_drhodT = 0;
      double mRetValue_dhdP = 0;
      double mRetValue_dhdT = 0;

      double MW = 0;
      double MV = 0;

      try
      {
        // Four derivative objects are registered on the phase: molar volume and enthalpy, each
        // against the dP and dT variables. The IDs returned through ref are then used to switch
        // them on and read them.
        BasicHandler.TurnOnDerivative( 1 );
        DerProp.ClearDerivativesProps();

        DerProp.AddDerivativeProp(
          mID_MV, //property ID
          this.mID_dPressure, //With Respect To
          tagResultTypeEnum.RESULTTYPEENUM_VALUE, //get ResultType
          tagResultTypeEnum.RESULTTYPEENUM_VALUE, //P.C. ResultType
          ref mID_drhodP ); //ID of the derivative object - in this case dV/dP

        DerProp.AddDerivativeProp(
          mID_MV, //property ID
          this.mID_dTemperature, //With Respect To
          tagResultTypeEnum.RESULTTYPEENUM_VALUE, //get ResultType
          tagResultTypeEnum.RESULTTYPEENUM_VALUE, //P.C. ResultType
          ref mID_drhodT ); //ID of the derivative object - in this case dV/dT

        DerProp.AddDerivativeProp(
          mID_H, //property ID
          this.mID_dPressure, //With Respect To
          tagResultTypeEnum.RESULTTYPEENUM_VALUE, //get ResultType
          tagResultTypeEnum.RESULTTYPEENUM_VALUE, //P.C. ResultType
          ref mID_dhdP ); //ID of the derivative object - in this case dH/dP

        DerProp.AddDerivativeProp(
          mID_H, //property ID
          this.mID_dTemperature, //With Respect To
          tagResultTypeEnum.RESULTTYPEENUM_VALUE, //get ResultType
          tagResultTypeEnum.RESULTTYPEENUM_VALUE, //P.C. ResultType
          ref mID_dhdT ); //ID of the derivative object - in this case dH/dT

        // All four are switched off first, then each pair is switched on only around the
        // evaluation that needs it and off again. Molar-volume derivatives come from the MV
        // evaluation and enthalpy derivatives from the H evaluation.
        DerProp.SetNeedDerivative( mID_drhodP, 0 );
        DerProp.SetNeedDerivative( mID_drhodT, 0 );
        DerProp.SetNeedDerivative( mID_dhdP, 0 );
        DerProp.SetNeedDerivative( mID_dhdT, 0 );

        DerProp.SetNeedDerivative( mID_drhodP, 1 );
        DerProp.SetNeedDerivative( mID_drhodT, 1 );
        mThermoProperty.EvaluatePhaseProperty( mID_MV, mBasicPhase );
        DerProp.GetPointDerivative( mID_drhodP, ref mRetValue_drhodP );
        DerProp.GetPointDerivative( mID_drhodT, ref mRetValue_drhodT );
        DerProp.SetNeedDerivative( mID_drhodP, 0 );
        DerProp.SetNeedDerivative( mID_drhodT, 0 );

        DerProp.SetNeedDerivative( mID_dhdP, 1 );
        DerProp.SetNeedDerivative( mID_dhdT, 1 );
        mThermoProperty.EvaluatePhaseProperty( mID_H, mBasicPhase );
        DerProp.GetPointDerivative( mID_dhdP, ref mRetValue_dhdP );
        DerProp.GetPointDerivative( mID_dhdT, ref mRetValue_dhdT );
        DerProp.SetNeedDerivative( mID_dhdP, 0 );
        DerProp.SetNeedDerivative( mID_dhdT, 0 );

        MW = mBasicPhase.MolecularWeight;
        MV = mBasicPhase.MolarVolume;

        // ρ = MW/MV, so dρ/dP = −MW·dMV/dP / MV², divided by 1000 for the kPa engine pressure. MW
        // 18, MV 0.02 and dMV/dP −1e-6 give 1.8e-5 / 0.4 = 4.5e-5.
        phs.DerivativeOfDensityToPressure.Value = ( -MW * mRetValue_drhodP ) / ( 1000 * MV * MV ); //kg/m3/N/m2
        phs.DerivativeOfDensityToTemperature.Value = ( -MW * mRetValue_drhodT ) / ( MV * MV ); //kg/m3/C
        phs.DerivativeOfInternalEnergyToPressure.Value =
          ( mRetValue_dhdP - ( mBasicPhase.Pressure * mRetValue_drhodP ) - MV ) / MW; //m3/kg

        // Cp from dH/dT is used only when EvaluatePhaseProperties left Cp empty.
        if( phs.Cp.Value == RealValue.FEMPTY )
        {
          phs.Cp.Value = ( mRetValue_dhdT * 1000 ) / MW; //kJ/kgK
        }

        // Cv is rebuilt from Cp, temperature and the two density derivatives when it was left
        // empty or engine Cv was turned off.
        if( phs.Cv.Value == RealValue.FEMPTY || !mCvSupported )
        {
          phs.Cv.Value = phs.Cp.Value + phs.Temperature.Value *
            Math.Pow( phs.DerivativeOfDensityToTemperature.Value / phs.Density.Value, 2 ) / -phs.DerivativeOfDensityToPressure.Value;
        }

        phs.DerivativeOfInternalEnergyToTemperature.Value = phs.Cp.Value + ( phs.Pressure.Value *
          phs.DerivativeOfDensityToTemperature.Value ) / ( Math.Pow( phs.Density.Value, 2 ) );
      }
      catch( Exception e )
      {
        throw new Exception( "getDerivatives failed. ", e );
      }
    }

    /// <summary>
    /// Sums mole fraction times molecular weight over mComponents: fractions 0.5 and 0.5 with
    /// weights 16 and 44 give 30. mComponents must be non-null, and the engine composition must be
    /// at least as long as it.
    /// </summary>
    protected double GetPhaseMolWt()
    {
      IComponent mvarCurrentCompound;
      double dResult = ( double )ERROR.INIT;
      int i = ( int )ERROR.INIT;
      int iCount = ( int )ERROR.INIT;
      IRealArrayDisp MoleFracs = null;

      try
      {
        MoleFracs = mBasicPhase.MolarComposition as IRealArrayDisp;
        iCount = mComponents.GetUpperBound( 0 ) + 1;

        dResult = 0.0;
        i = 0;
        while( i < iCount )
        {
          mvarCurrentCompound = mComponents[ i ];
          dResult += MoleFracs.get_IthValue( i ) * mvarCurrentCompound.MolecularWeight.Value;

          i++;
        }

        return ( dResult );
      }
      catch( Exception e )
      {
        throw e;
      }
    }

    protected virtual void GetPropertyID()
    {
      try
      {
        // The names must exist in the registry that InitComThermoObjects wires;
        // PropertyPackageSetup and InitFromStrings call this again after the property manager
        // changes.
        mID_T = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "Temperature" );
        mID_P = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "Pressure" );
        mID_H = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "Enthalpy" );
        mID_S = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "Entropy" );
        mID_Cp = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "Cp" );
        mID_Cv = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "Cv" );
        mID_MV = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "MolarVolume" );
        mID_MW = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "MolecularWeight" );
        mID_VIS = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "Viscosity" );
        mID_TC = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "ThermalConductivity" );
        mID_ST = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "SurfaceTension" );
        mID_SV = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "SonicVelocity" );
        mID_dTemperature = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "dT" );
        mID_dPressure = ( ( IPropertyEnumerationRegistry )mPER ).GetPropertyIDByName( "dP" );
      }
      catch( Exception e )
      {
        throw e;
      }
    }

    protected void InitComThermoObjects()
    {
      StringBuilder InstallDir = null;

      try
      {
        string s = "";
        //get instances of objects and set up basic root

        if( !mIsMaster )
        {
          // Non-master instances must register both licenses before the engine objects are
          // created; a master instance skips this.
          if( !checkLicense( "GARMEREX_Thermo_FlashMgr" ) || flashManagerCookie == 0 )
          {
            throw new Exception( server.GenerateErrorMessageFromLastError( s ) );
          }
        }

        mCompoundCollection = new COTHCompoundCollectionClass();

        if( mCompoundCollection == null )
        {
          Trace.WriteLine( "Failed To Create Compound Collection" );
        }

        mPhaseCollection = new COTHPhaseCollectionClass();

        if( mPhaseCollection == null )
        {
          Trace.WriteLine( "Failed To Create Phase Collection" );
        }

        mFlashManager = new COTHFlashManagerClass();

        if( mFlashManager == null )
        {
          Trace.WriteLine( "Failed To Create Flash Manager" );
        }

        mIPM = new COTHIPManagerClass();

        if( mIPM == null )
        {
          Trace.WriteLine( "Failed To Create IP Manager" );
        }

        // The registry is recreated only when null, as after Dispose; otherwise the existing one,
        // created with the field, is kept across re-initialisation.
        if( mPER == null )
        {
          mPER = new COTHPropertyEnumerationRegistryClass();

          if( mPER == null )
          {
            Trace.WriteLine( "Failed To Create Property Enumerator" );
          }
        }

        try
        {
          if( !mIsMaster )
          {
            if( !checkLicense( "GARMEREX_Thermo_PropertyMgr" ) || propManagerCookie == 0 )
            {
              throw new Exception( server.GenerateErrorMessageFromLastError( s ) );
            }
          }

          mPropertyManager = new COTHPropertyManagerClass();

          if( mPropertyManager == null )
          {
            Trace.WriteLine( "Failed To Create Property Manager" );
          }
        }
        catch
        {
          // Any failure while creating the property manager, including a license failure, is
          // replaced by this message without the inner exception.
          throw new Exception( "Unable To Create Property Manager. Check SLM" );
        }
        IRegisterableObject RegObject = mPhaseCollection as IRegisterableObject;

        if( RegObject == null )
        {
          Trace.WriteLine( "Failed Cast Phase Collection To IRegisterableObject" );
        }

        // Wiring order: the phase collection registers its properties in the registry before the
        // property manager, IP manager and flash manager are bound to it.
        RegObject.RegisterProperties( mPER );
        mPropertyManager.SetPropertyEnumerationRegistry( mPER );
        mIPM.SetPropertyManager( mPropertyManager );
        mFlashManager.Initialize( mPropertyManager );
        mThermoProperty = mPropertyManager as IThermoProperty;

        if( mThermoProperty == null )
        {
          Trace.WriteLine( "Failed Cast Property Manager To IThermoProperty" );
        }

        mFlashProperties = mPropertyManager as IFlashProperties;

        if( mFlashProperties == null )
        {
          Trace.WriteLine( "Failed Cast Property Manager To IFlashProperties" );
        }

        mFlashControl = mFlashProperties.GetFlashControl() as IFlashControl;

        if( mFlashControl == null )
        {
          Trace.WriteLine( "Failed Cast Flash Properties To IFlashControl" );
        }

        mPropertyManager.UseNotifyChange( 1 );

        InstallDir = new StringBuilder( Environment.GetFolderPath( Environment.SpecialFolder.CommonProgramFiles ) );

        // Append changes InstallDir itself, so mDatabasePath becomes the engine folder plus
        // "Databases", next to the models folder.
        mThermoPath = InstallDir.Append( @"\Hyprotech\ComThermo\" ).ToString() + @"models\";
        this.mDatabasePath = InstallDir.ToString() + @"Databases";

        InstallDir = new StringBuilder( mThermoPath );
        // Each call resets the flash options to this default file in the models folder, which is
        // why InitFromStream saves and restores mFlashOptions.
        mFlashOptions = mThermoPath + "hysysflash.xml";

        mPropertyManager.SetPropModelCreatePropObjects( mFlashOptions, 1 );
      }
      catch( Exception e )
      {
        throw new Exception( "InitCOMThermObjects Failed", e );
      }
    }

    /// <summary>
    /// Sets up the component array and the property manager compound collection
    /// </summary>
    /// <param name="Stream"></param>
    protected void InitComponents( IFlowStream Stream )
    {
      COTHCompound cmpd = null;
      ICompoundID cmpdID = null;
      IComponent c1 = null;
      IComponent c2 = null;
      int i = ( int )ERROR.INIT;
      int id = ( int )ERROR.INIT;
      int iComps = ( int )ERROR.INIT;
      IPhase Phs = null;
      ICompoundPropPut CmpPropPut = null;
      IRealArrayDisp TempArray = null;
      byte BasicPropID = 0;
      byte BasicPropFileID = 0;
      bool hasVaporData = false;
      double N2P = 0.0;
      int iError = ( int )ERROR.INIT;

      try
      {
        // The compound build runs when the collection was not read from XML, or when it was read
        // in InitFromStrings; in the XML case only mComponents is rebuilt and no compound is
        // added.
        if( !ccPopulated || mIsInitFromStrings )
        {
          if( Stream == null )
          {
            throw new ArgumentNullException();
          }

          if( !mIsInitFromStrings )
          {
            mCompoundCollection.Reset();
          }

          Phs = Stream.GetPhaseByID( 0 );
          iComps = Phs.NumberOfCompounds;

          // mComponents starts as a copy of the stream's components and is then updated per
          // compound below.
          mComponents = new IComponent[ iComps ];

          for( i = 0; i < iComps; i++ )
          {
            c1 = Phs.GetComponent( i );
            mComponents[ i ] = new Component();
            mComponents[ i ].UpdateByValue( c1 );
          }

          for( i = 0; i < iComps; i++ )
          {
            cmpd = new COTHCompoundClass(); //me don't like doing news willy nilly but can't be avoided

            c1 = Phs.GetComponent( i );
            c2 = mComponents[ i ];

            if( c1.ID == ( int )ERROR.INIT )
            {
              throw new Exception( "Undefined Component ID" );
            }

            // Database compounds are initialised by ID, and their molecular weight (at 273.15 and
            // 100000) overwrites the stream's value.
            if( !c1.IsHypothetical )
            {
              (( ICompoundInitFromHypDB )(object)cmpd).Init( mDatabasePath, c1.ID );

              if( !mIsInitFromStrings )
              {
                mCompoundCollection.AddCompound( cmpd );
              }

              cmpdID = ( ICompoundID )( object )cmpd;

              c2.Name = cmpdID.Name;
              c2.MolecularWeight.Value = ( ( IBasicCompound )cmpd ).get_MW( 273.15, 100000, tagExtrapolationEnum.EXTRAPOLATIONENUM_COMCALCPK, out id );
              c1.MolecularWeight.Value = c2.MolecularWeight.Value;

              if( c1.Name.Length == 0 )
              {
                c1.Name = c2.Name;
              }
            }
            else
            {
              // A hypothetical component needs a positive molecular weight, liquid density and
              // normal boiling point, and all three are pushed into the engine.
              if( c1.MolecularWeight.Value <= 0.0 || c1.LiquidDensity.Value <= 0 ||
                c1.NormalBoilingPoint.Value <= 0 )
              {
                throw new Exception( "A minimum three data (MW, LDN, and NPP) of " +
                  "a hypothetical component must be set up." );
              }

              ( ( ICompoundIDPut )( object )cmpd ).ZenrevikID = c1.ID;
              ( ( ICompoundFamilyPut )( object )cmpd ).NonCondensable = false;
              CmpPropPut = ( ICompoundPropPut )( object )cmpd;

              CmpPropPut.FindProperty( "MW", out BasicPropFileID, out BasicPropID );
              CmpPropPut.SetPointProperty( "MW", BasicPropID, c1.MolecularWeight.Value );
              c2.MolecularWeight.Value = c1.MolecularWeight.Value;

              CmpPropPut.FindProperty( "SLDN", out BasicPropFileID, out BasicPropID );
              CmpPropPut.SetPointProperty( "SLDN", BasicPropID, c1.LiquidDensity.Value );
              c2.LiquidDensity.Value = c1.LiquidDensity.Value;

              CmpPropPut.FindProperty( "NBP", out BasicPropFileID, out BasicPropID );
              CmpPropPut.SetPointProperty( "NBP", BasicPropID, c1.NormalBoilingPoint.Value );
              c2.NormalBoilingPoint.Value = c1.NormalBoilingPoint.Value;


              // Optional properties are pushed only when set and not effectively zero (|v| >
              // 1e-10); otherwise the engine compound gets no value for them.
              if( c1.CriticalPressure.Value != RealValue.FEMPTY && Math.Abs( c1.CriticalPressure.Value ) > 1.0E-10 )
              {
                CmpPropPut.FindProperty( "PC", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetPointProperty( "PC", BasicPropID, c1.CriticalPressure.Value );
                c2.CriticalPressure.Value = c1.CriticalPressure.Value;
              }

              if( c1.CriticalTemperature.Value != RealValue.FEMPTY && Math.Abs( c1.CriticalTemperature.Value ) > 1.0E-10 )
              {
                CmpPropPut.FindProperty( "TC", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetPointProperty( "TC", BasicPropID, c1.CriticalTemperature.Value );
                c2.CriticalTemperature.Value = c1.CriticalTemperature.Value;
              }

              if( c1.CriticalVolume.Value != RealValue.FEMPTY && Math.Abs( c1.CriticalVolume.Value ) > 1.0E-10 )
              {
                CmpPropPut.FindProperty( "VC", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetPointProperty( "VC", BasicPropID, c1.CriticalVolume.Value );
                c2.CriticalVolume.Value = c1.CriticalVolume.Value;
              }

              if( c1.Acentricity.Value != RealValue.FEMPTY && Math.Abs( c1.Acentricity.Value ) > 1.0E-10 )
              {
                CmpPropPut.FindProperty( "ACEN", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetPointProperty( "ACEN", BasicPropID, c1.Acentricity.Value );
                c2.Acentricity.Value = c1.Acentricity.Value;
              }

              if( c1.CostaldAcentricity.Value != RealValue.FEMPTY && Math.Abs( c1.CostaldAcentricity.Value ) > 1.0E-10 )
              {
                CmpPropPut.FindProperty( "COSTALDACEN", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetPointProperty( "COSTALDACEN", BasicPropID, c1.CostaldAcentricity.Value );
                c2.CostaldAcentricity.Value = c1.CostaldAcentricity.Value;
              }

              if( c1.CostaldVolume.Value != RealValue.FEMPTY && Math.Abs( c1.CostaldVolume.Value ) > 1.0E-10 )
              {
                CmpPropPut.FindProperty( "COSTALDVCHAR", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetPointProperty( "COSTALDVCHAR", BasicPropID, c1.CostaldVolume.Value );
                c2.CostaldVolume.Value = c1.CostaldVolume.Value;
              }

              if( c1.HeatOfFormation.Value != RealValue.FEMPTY && Math.Abs( c1.HeatOfFormation.Value ) > 1.0E-10 )
              {
                CmpPropPut.FindProperty( "IGHF25", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetPointProperty( "IGHF25", BasicPropID, c1.HeatOfFormation.Value );
                c2.HeatOfFormation.Value = c1.HeatOfFormation.Value;
              }

              if( c1.ViscosityThetaA.Value != RealValue.FEMPTY && Math.Abs( c1.ViscosityThetaA.Value ) > 1.0E-10 )
              {
                CmpPropPut.FindProperty( "THETAA", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetPointProperty( "THETAA", BasicPropID, c1.ViscosityThetaA.Value );
                c2.ViscosityThetaA.Value = c1.ViscosityThetaA.Value;
              }

              if( c1.ViscosityThetaB.Value != RealValue.FEMPTY && Math.Abs( c1.ViscosityThetaB.Value ) > 1.0E-10 )
              {
                CmpPropPut.FindProperty( "THETAB", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetPointProperty( "THETAB", BasicPropID, c1.ViscosityThetaB.Value );
                c2.ViscosityThetaB.Value = c1.ViscosityThetaB.Value;
              }

              // Ten coefficients are read. The equation is set only if at least one is set and
              // nonzero; otherwise all ten entries are filled with FEMPTY.
              TempArray = new COTHRealArrayClass();
              TempArray.Size = 10;

              for( int j = 0; j < TempArray.Size; j++ )
              {
                N2P = c1.VapourPressureCoeff( j ).Value;
                if( N2P != RealValue.FEMPTY && N2P != 0.0 )
                {
                  hasVaporData = true;
                  break;
                }
              }

              for( int j = 0; j < TempArray.Size; j++ )
              {
                N2P = c1.VapourPressureCoeff( j ).Value;

                if( hasVaporData )
                {
                  TempArray.set_IthValue( j, N2P );
                }
                else
                {
                  TempArray.set_IthValue( j, RealValue.FEMPTY );
                }

                // mComponents receives the coefficients whether or not the equation was set.
                c2.VapourPressureCoeff( j ).Value = N2P;
              }

              if( hasVaporData )
              {
                CmpPropPut.FindProperty( "VAPS", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetEquationProperty(
                  "VAPS",
                  BasicPropID,
                  tagEquationShapeEnum.EQNSHAPEENUM_EXTENDEDANTOINE,
                  2.0,
                  5000.0,
                  RealValue.FEMPTY,
                  RealValue.FEMPTY,
                  ( BelneLia.Interop.ThContainers.IRealArrayDisp )( object )TempArray );
              }

              //Ideal Gas Enthalpy of Formation
              //Coefficients
              hasVaporData = false;

              // The same flag and array are reused for the enthalpy coefficients, which are
              // applied to the IGH, IGCP and IGS equations.
              for( int j = 0; j < TempArray.Size; j++ )
              {
                N2P = c1.VapourEnthalpyCoeff( j ).Value;
                if( N2P != RealValue.FEMPTY && N2P != 0.0 )
                {
                  hasVaporData = true;
                  break;
                }
              }

              for( int j = 0; j < TempArray.Size; j++ )
              {
                N2P = c1.VapourEnthalpyCoeff( j ).Value;

                if( hasVaporData )
                {
                  TempArray.set_IthValue( j, N2P );
                }
                else
                {
                  TempArray.set_IthValue( j, RealValue.FEMPTY );
                }

                c2.VapourEnthalpyCoeff( j ).Value = N2P;
              }

              if( hasVaporData )
              {
                CmpPropPut.FindProperty( "IGH", out BasicPropFileID, out BasicPropID );
                CmpPropPut.SetEquationProperty(
                  "IGH",
                  BasicPropID,
                  tagEquationShapeEnum.EQNSHAPEENUM_SMITHVAN,
                  2.0,
                  5000.0,
                  RealValue.FEMPTY,
                  RealValue.FEMPTY,
                  ( BelneLia.Interop.ThContainers.IRealArrayDisp )( object )TempArray );

                CmpPropPut.SetEquationProperty(
                  "IGCP",
                  BasicPropID,
                  tagEquationShapeEnum.EQNSHAPEENUM_HYSYSIDEALCP,
                  2.0,
                  5000.0,
                  RealValue.FEMPTY,
                  RealValue.FEMPTY,
                  ( BelneLia.Interop.ThContainers.IRealArrayDisp )( object )TempArray );

                CmpPropPut.SetEquationProperty(
                  "IGS",
                  BasicPropID,
                  tagEquationShapeEnum.EQNSHAPEENUM_HYSYSIDEALS,
                  2.0,
                  5000.0,
                  RealValue.FEMPTY,
                  RealValue.FEMPTY,
                  ( BelneLia.Interop.ThContainers.IRealArrayDisp )( object )TempArray );
              }

              if( !mIsInitFromStrings )
              {
                // The hypothetical compound is added and the estimator fills its unknown
                // properties; the error code returned through iError is not checked.
                mCompoundCollection.AddCompound( cmpd );
                BelneLia.Interop.ZenrevikEstimator.ZenrevikEstimatorClass est = 
                    new BelneLia.Interop.ZenrevikEstimator.ZenrevikEstimatorClass();
                object criteria = new object();
                object tcEst = new object();
                object acenEst = new object();

                ((IPurePropEstimator)est).EstUnknownProps(cmpd, 0, criteria, tcEst, acenEst, ref iError);
              }

              c2.Name = c1.Name;
              c2.ID = c1.ID;
            }
          }
        }

        // Finalising with 3 phases prepares the phase collection for the compound list, and the IP
        // manager is loaded only for compounds built here.
        mPhaseCollection.Finalize( mCompoundCollection,
          3, ( int )tagGenPhaseTypeEnum.GENPHASETYPEENUM_GENERIC );

        if( !mIsInitFromStrings )
        {
          mIPM.CreateIPs( mCompoundCollection, mDatabasePath );
          mIPM.LoadIPObjects( mCompoundCollection );
        }

        this.mPropertyManager.HasModified( NotifyChange.NOTIFYCHANGE_PM );
        // mReady false forces SetComposition before the next flash, and mLastStreamID records the
        // stream that the compounds came from.
        mReady = false;
        mLastStreamID = Stream.StreamID;
      }
      catch( Exception e )
      {
        throw new Exception( "InitComponents Failed", e );
      }
    }

    /// <summary>
    /// Sets up the defaults used by both master and slaves.  note that defs don't get copied across when created.
    /// </summary>
    protected void InitDefaults()
    {
      try
      {
        // Validation off and ThrowException on are the same pairing the
        // ValidateFlowStreamByComposition setter produces for false.
        mValidateFlowStream = false;
        mCM = CombinationMethodForLiquidPhases.HysysMethodForWater_Oil;
        mCvSupported = true;
        mPropPkgSet = false;
        mChangedComps = ChangedComponentsActionEnum.ThrowException;
        mLastStreamID = ( int )ERROR.INIT;
        this.flashLevel = FlashCalculationLevelEnum.FullSet;
        mIsPPSet = false;
        mHysysSecurity = null;
        mIsInitFromStrings = false;
        mIsDefaultsInit = true;
      }
      catch( Exception e )
      {
        throw new Exception( "InitDefaults Failed", e );
      }
    }

    protected void PropertyPackageSetup()
    {
      try
      {
        // When already set, a new property manager is created and rewired, the vapour model goes
        // in with flag 1 and the liquid with 0, and interaction parameters are reloaded if
        // compounds exist.
        if( mPropPkgSet )
        {
          mPropertyManager = new COTHPropertyManagerClass();
          mPropertyManager.SetPropertyEnumerationRegistry( mPER );
          mIPM.SetPropertyManager( mPropertyManager );
          mFlashManager.Initialize( mPropertyManager );
          mThermoProperty = mPropertyManager as IThermoProperty;
          mPropertyManager.SetPropertyModel( mVapourPkg, 1 );
          mPropertyManager.SetPropertyModel( mLiquidPkg, 0 );
          mPropertyManager.SetPropModelCreatePropObjects( mFlashOptions, 0 );
          if( mCompoundCollection.NumberOfCompounds > 0 )
          {
            mIPM.CreateIPs( mCompoundCollection, mDatabasePath );
            mIPM.LoadIPObjects( mCompoundCollection );
          }
        }
        else
        {
          // On first setup the existing manager only receives the package names through
          // SetPropModelCreatePropObjects.
          mPropertyManager.SetPropModelCreatePropObjects( mLiquidPkg, 1 );
          mPropertyManager.SetPropModelCreatePropObjects( mVapourPkg, 0 );
        }

        // IDs are looked up again because the property manager may be new, and the change
        // notification and flag follow.
        GetPropertyID();
        mPropertyManager.HasModified( NotifyChange.NOTIFYCHANGE_PM );
        mPropPkgSet = true;
      }
      catch( Exception e )
      {
        throw new Exception( "PropertyPackageSetup Failed", e );
      }
    }

    /// <summary>
    /// Set the vapour and liquid composition.
    /// </summary>
    /// <param name="Phs"></param>
    protected void SetComposition( IPhase Phs )
    {
      int i = ( int )ERROR.INIT;
      double dComposition = ( double )ERROR.INIT;
      int iIndex = ( int )ERROR.INIT;
      IRealArrayDisp MoleFracs = null;
      string s;
      double CompSum = ( double )ERROR.INIT;

      try
      {
        //this fails the first time, suggesting that COM startup is counting on it's invalidity
        mBasicPhase = mPhaseCollection.LocatePhase( tagPhaseTypeEnum.PHASETYPEENUM_TOTALMOLAR, 0 ) as IBasicPhase;

        // eKeepState (127) keeps bits 1 to 64 but not composition (128), which is rewritten below.
        mBasicPhase.ResetProperties( ( int )ResetPropertiesEnum.eKeepState );

        MoleFracs = mBasicPhase.MolarComposition as IRealArrayDisp;
        iIndex = Phs.NumberOfCompounds;

        CompSum = 0.0;
        for( i = 0; i < iIndex; i++ )
        {
          dComposition = Phs.ComponentMoleFractions[ i ].Value;

          MoleFracs.set_IthValue( i, dComposition );

          CompSum += dComposition;

          //This is a hack.
          if( Math.Abs( Phs.GetComponent( i ).MolecularWeight.Value - 18.016 ) < 1e-3 )
          {
            // A component whose molecular weight is within 1e-3 of 18.016 is given the alias
            // "Water" on the stream.
            Phs.GetComponent( i ).Alias = "Water";
          }
        }

        // The fractions must sum to 1 within 1e-3: 0.9995 passes and 0.998 throws; only a passing
        // sum sets mReady.
        if( Math.Abs( CompSum - 1.00 ) < 1e-3 )
        {
          mBasicPhase.MolarComposition = MoleFracs;
          mReady = true;
        }
        else
        {
          throw new Exception( "Sum Of Mole Fractions Not 1" );
        }

        if (checkHBase == BooleanSwitchEnum.On)
        {
          ICOMExtensionHandler ICOMExtHandler = null;

          try
          {
            ICOMExtHandler = mPropertyManager;

          }
          catch (Exception e)
          {
            LogMessage(MessageLogType.Normal, "PP is not extensioned. " + e.Message);
            ICOMExtHandler = null;
          }

          if (ICOMExtHandler != null)
          {
            // hf becomes the mole-fraction-weighted sum of the per-compound values read into
            // hfArray; SetParameters uses it for the IncludeHF enthalpy targets.
            ICOMExtHandler.GetPropCalcBase("Enthalpy", ref whatBase);
            hfArray = new double[iIndex];

            hf = 0;
            COTHCompound hysysCompound = null;
            int iError;

            for (i = 0; i < iIndex; i++)
            {
              mCompoundCollection.GetBasicCompound(i, out hysysCompound);

              hfArray[i] = ((IBasicCompound)hysysCompound).get_IGHF25(298.15, 101.3, tagExtrapolationEnum.EXTRAPOLATIONENUM_COMCALCPK,
                  out iError);

              hf = hf + hfArray[i] * Phs.ComponentMoleFractions[i].Value;
            }
          }
        }
      }
      catch( Exception e )
      {
        if( mLog != null )
        {
          LogMessage( MessageLogType.Error, "SetComposition Failure" );

          iIndex = Phs.NumberOfCompounds;
          for( i = 0; i < iIndex; i++ )
          {
            // The log prints the stream's fractions; MoleFracs is read but not printed.
            dComposition = MoleFracs.get_IthValue( i );
            s = "Comp = " + ( i + 1 ).ToString() + " : Mole Fraction = " + Phs.ComponentMoleFractions[ i ].Value.ToString( "0.000000000" );
            LogMessage( MessageLogType.Error, s );
          }
        }

        throw new Exception( "SetComposition Failure", e );
      }
    }

    /// <summary>
    /// Unlike DoFlash, the parameters are set before the mReady test, and the phase collection is
    /// reset before flashing.
    /// </summary>
    protected void SetFlash( FlashType FT, double data1, double data2 )
    {

      try
      {
        SetParameters( FT, data1, data2 );

        if( mReady )
        {
          mPhaseCollection.ResetCollection( tagPhaseTypeEnum.PHASETYPEENUM_NONE );
          mFlashManager.Flash( mPhaseCollection );
        }
        else
        {
          throw new Exception( "Composition Not Ready" );
        }
      }
      catch( Exception e )
      {
        throw new Exception( "SetFlash Failed", e );
      }
    }

    /// <summary>
    /// Prepares data1 and 2 by setting the basic phase ready to pass to the
    /// property manager
    /// </summary>
    /// <param name="FT"></param>
    /// <param name="data1"></param>
    /// <param name="data2"></param>
    protected virtual void SetParameters( FlashType FT, double data1, double data2 )
    {
      double dMW = ( double )ERROR.INIT;
      double pdata1 = 0.0;
      double pdata2 = 0.0;

      try
      {
        // The first switch only picks out pressure and temperature for the sign checks. HV flashes
        // leave both at 0, so nothing is checked for them.
        switch( FT )
        {
          case FlashType.PHFlash:
          case FlashType.PSFlash:
          case FlashType.PVFlash:
            {
              pdata1 = data1;
              break;
            }
          case FlashType.THFlash:
          case FlashType.TSFlash:
          case FlashType.TVFlash:
            {
              pdata2 = data1;
              break;
            }
          case FlashType.PTFlash:
            {
              pdata1 = data1;
              pdata2 = data2;
              break;
            }
        }

        if( pdata1 < 0 )
        {
          throw new Exception( "Pressure can not be set less than zero. " );
        }

        if( pdata2 < 0 )
        {
          throw new Exception( "Temperature can not be set less than zero. " );
        }


        //this fails the first time, suggesting that COM startup is counting on it's invalidity
        mBasicPhase = mPhaseCollection.LocatePhase( tagPhaseTypeEnum.PHASETYPEENUM_TOTALMOLAR, 0 ) as IBasicPhase;

        // eKeepComposition keeps the composition from SetComposition and clears the state before
        // the two specifications are set.
        mBasicPhase.ResetProperties( ( int )ResetPropertiesEnum.eKeepComposition );

        // dMW converts per-mass enthalpy and entropy to per mole, so PT flashes skip it.
        if( FT != FlashType.PTFlash )
        {
          dMW = GetPhaseMolWt();
        }

        switch( FT )
        {
          case FlashType.PHFlash:
            {
              // Pressure is scaled by 0.001 and enthalpy by 0.001 × dMW: data1 101325 gives
              // 101.325, and data2 -27.78 with dMW 18 gives about -0.5.
              mBasicPhase.Pressure = 0.001 * data1;
              mBasicPhase.Enthalpy = 0.001 * data2 * dMW;
              break;
            }
          case FlashType.PTFlash:
            {
              mBasicPhase.Pressure = 0.001 * data1;
              mBasicPhase.Temperature = data2;
              break;
            }
          case FlashType.HVFlash:
            {
              mBasicPhase.Enthalpy = 0.001 * data1 * dMW;
              mBasicPhase.PhaseFraction = data2;
              break;
            }
          case FlashType.PSFlash:
            {
              mBasicPhase.Pressure = 0.001 * data1;
              mBasicPhase.Entropy = 0.001 * data2 * dMW;
              break;
            }
          case FlashType.PVFlash:
            {
              mBasicPhase.Pressure = 0.001 * data1;
              mBasicPhase.PhaseFraction = data2;
              break;
            }
          case FlashType.THFlash:
            {
              mBasicPhase.Temperature = data1;
              mBasicPhase.Enthalpy = 0.001 * data2 * dMW;
              break;
            }
          case FlashType.TSFlash:
            {
              mBasicPhase.Temperature = data1;
              mBasicPhase.Entropy = 0.001 * data2 * dMW;
              break;
            }
          case FlashType.TVFlash:
            {
              mBasicPhase.Temperature = data1;
              mBasicPhase.PhaseFraction = data2;
              break;
            }
        }

        // With the enthalpy base check on, the IncludeHF base and the engine base equal to zero, the
        // heat of formation of the mixture (hf, computed in SetComposition) is taken off the target
        // enthalpy. This keeps the flash target on the same base as the values
        // EvaluatePhaseProperties gives back.
        if (checkHBase == BooleanSwitchEnum.On && ThermoBase == ThermoBaseEnum.IncludeHF && whatBase == 0)
        {
          switch (FT)
          {
            case FlashType.PHFlash:
            case FlashType.THFlash:
            case FlashType.HVFlash:
              // Only the three enthalpy-specified flash types are shifted; entropy and fraction
              // specifications are left unchanged.
              mBasicPhase.Enthalpy = mBasicPhase.Enthalpy - this.hf;
              break;
          }
        }
      }
      catch( Exception e )
      {
        throw new Exception( "SetParameters Failed", e );
      }
    }

    private void AdjustEquilibriumPhases1( IFlowStream Stream )
    {
      int i    = ( int )ERROR.INIT;
      int iCount = ( int )ERROR.INIT;
      IPhase IP = null;
   
	   IPhase[] Ph = null;
	   PhaseType PhCode = PhaseType.UnknownPhase;

      try
      {
        // The single computed phase is cloned from slot 1 and copied into every slot. Slot 1 is
        // then marked vapour and the others liquid, with zero fractions wherever the copy is a
        // placeholder.
        Ph = new Phase[ 1 ];
        Ph[ 0 ] = ( IPhase ) Stream.GetPhaseByID( 1 ).Clone();
        PhCode = Ph[ 0 ].PhaseType;

        // VapourLiquid gives 2 slots and any other setting gives 3.
        if( mCalculatedPhases == CalculatedPhasesEnum.VapourLiquid )
        {
          Stream.NumberOfPhases = 2;
        }
        else
        {
          Stream.NumberOfPhases = 3;
        }

        iCount = Stream.NumberOfPhases;

        for( i = 0; i < iCount; i++ )
        {
          IP = Stream.GetPhaseByID( i + 1 );
          IP.UpdatePhaseByValue( Ph[ 0 ] );

          if( i == 0 )
          {
            IP.MolarVapourFraction.Value = 1;

            if( PhCode != PhaseType.Vapour )
            {
              IP.MolarFraction.Value = 0;
              IP.MassFraction.Value  = 0;
              IP.PhaseType = PhaseType.Vapour;
            }
          }
          else if( i == 1 )
          {
            IP.MolarVapourFraction.Value = 0;

            if( PhCode == PhaseType.Vapour )
            {
              IP.MolarFraction.Value = 0;
              IP.MassFraction.Value  = 0;
              IP.PhaseType = PhaseType.Liquid;
            }
            else if( PhCode == PhaseType.Liquid )
            {
            }
            else if( PhCode == PhaseType.Aqueous &&
              mCalculatedPhases != CalculatedPhasesEnum.VapourLiquid )
            {
              IP.MolarFraction.Value = 0;
              IP.MassFraction.Value  = 0;
            }
          }
          else if( i == 2 )
          {
            IP.MolarVapourFraction.Value = 0;

            if( PhCode == PhaseType.Vapour )
            {
              IP.MolarFraction.Value = 0;
              IP.MassFraction.Value  = 0;
              IP.PhaseType = PhaseType.Liquid;
            }
            else if( PhCode == PhaseType.Liquid )
            {
              IP.MolarFraction.Value = 0;
              IP.MassFraction.Value  = 0;
              IP.PhaseType = PhaseType.Liquid;
            }
          }
        }
      }
      catch( Exception e )
      {
        throw new Exception( "AdjustEquilibriumPhases1", e );
      }
    }

    private void AdjustEquilibriumPhases2( IFlowStream Stream )
    {
      CombinationMethodForLiquidPhases oldCM = CombinationMethodForLiquidPhases.DoNotCombine;
      int iTemp           = 0;
      int iTemp2          = 0;
      IPhase IP           = null;
	   IPhase[] Ph         = null;
	   PhaseType[] PhCode  = null;

      try
      {
        Ph = new Phase[ 2 ];

        Ph[ 0 ] = ( IPhase ) Stream.GetPhaseByID( 1 ).Clone();
        Ph[ 1 ] = ( IPhase ) Stream.GetPhaseByID( 2 ).Clone();
        PhCode = new PhaseType[ 2 ];
        PhCode[ 0 ] = Ph[ 0 ].PhaseType;
        PhCode[ 1 ] = Ph[ 1 ].PhaseType;

        // When only two liquids exist and the result must be vapour–liquid, they are combined
        // under the water–oil method, which is set temporarily and then restored. The combined
        // liquid goes into slot 2, and a zero-fraction vapour built from it goes into slot 1.
        if( mCalculatedPhases == CalculatedPhasesEnum.VapourLiquid &&
          PhCode[ 0 ] != PhaseType.Vapour && PhCode[ 1 ] != PhaseType.Vapour )
        {
          oldCM = mCM;
          mCM = CombinationMethodForLiquidPhases.HysysMethodForWater_Oil;

          IP = new Phase();
          IP = ( IPhase ) Ph[ 0 ].Clone();
          CombinePhases( Ph, IP );

          IP.PhaseType = PhaseType.Liquid;
          IP.MolarFraction.Value = 1;
          IP.MassFraction.Value = 1;
          IP.MolarVapourFraction.Value = 0;

          Stream.SetPhaseValueByID( 2, IP );

          mCM = oldCM;
          IP.PhaseType = PhaseType.Vapour;
          IP.MolarFraction.Value = 0;
          IP.MassFraction.Value = 0;
          IP.MolarVapourFraction.Value = 1;

          Stream.SetPhaseValueByID( 1, IP );
        }

        if( mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid )
        {
          Stream.NumberOfPhases = 3;

          //if both phases are not vapours
          if( PhCode[ 0 ] != PhaseType.Vapour && PhCode[ 1 ] != PhaseType.Vapour )
          {
            // The lighter of the two phases (lower density, type Liquid) supplies a zero-fraction
            // vapour for slot 1 and stays in slot 2, and the other phase goes to slot 3.
            if( Ph[ 0 ].Density.Value < Ph[ 1 ].Density.Value &&
              Ph[ 0 ].PhaseType == PhaseType.Liquid )
            {
              iTemp = 0;
              IP = ( IPhase ) Ph[ 0 ].Clone();
            }
            else
            {
              iTemp = 1;
              IP = ( IPhase ) Ph[ 1 ].Clone();
            }

            IP.PhaseType = PhaseType.Vapour;
            IP.MolarFraction.Value = 0;
            IP.MassFraction.Value  = 0;
            IP.MolarVapourFraction.Value = 1;

            Stream.SetPhaseValueByID( 1, IP );
            IP = Ph[ iTemp ];
            Stream.SetPhaseValueByID( 2, IP );
            IP = Ph[ 1 - iTemp ];
            Stream.SetPhaseValueByID( 3, IP );
          }
          else
          {
            // With one vapour, the other phase decides the layout: a Liquid goes to slot 2 with a
            // zero-fraction copy in slot 3, and an Aqueous goes to slot 3 with a zero-fraction
            // liquid copy in slot 2.
            if( PhCode[ 0 ] == PhaseType.Vapour )
            {
              Stream.SetPhaseValueByID( 1, Ph[ 0 ] );
              iTemp2 = 1;
            }
            else if( PhCode[ 1 ] == PhaseType.Vapour )
            {
              Stream.SetPhaseValueByID( 1, Ph[ 1 ] );
              iTemp2 = 0;
            }

            if( PhCode[ iTemp2 ] == PhaseType.Liquid )
            {
              IP = Ph[ iTemp2 ];
              Stream.SetPhaseValueByID( 2, IP );
              IP.MolarFraction.Value = 0;
              IP.MassFraction.Value  = 0;
              IP.MolarVapourFraction.Value = 0;

              Stream.SetPhaseValueByID( 3, IP );
            }
            else if( PhCode[ iTemp2 ] == PhaseType.Aqueous )
            {
              IP = Ph[ iTemp2 ];
              Stream.SetPhaseValueByID( 3, IP );
              IP.PhaseType = PhaseType.Liquid;
              IP.MolarFraction.Value = 0;
              IP.MassFraction.Value  = 0;
              IP.MolarVapourFraction.Value = 0;

              Stream.SetPhaseValueByID( 2, IP );
            }
          }
        }
      }
      catch( Exception e )
      {
        throw new Exception( "AdjustEquilibriumPhases2", e );
      }
    }

    private void AdjustEquilibriumPhases3( IFlowStream Stream )
    {
      CombinationMethodForLiquidPhases oldCM = CombinationMethodForLiquidPhases.DoNotCombine;
      int i = ( int )ERROR.INIT;      
      int[] liquids = new int[ 2 ];
      int iTemp2 = 0;
      IPhase[] LiqPhs = new IPhase[ 2 ];
      int LiquidCount = 0;
      int VaporCount = 0;
      IPhase IP = null;
      IPhase[] IPh = new IPhase[ 3 ];
      PhaseType[] IPhC = new PhaseType[ 3 ];

      try
      {
        for( i = 0; i < 3; i++ )
        {
          IPh[ i ] = ( IPhase ) Stream.GetPhaseByID( i + 1 ).Clone();
          IPhC[ i ] = IPh[ i ].PhaseType;
        }

        for( i = 0; i < 3; i++ )
        {
          if( IPhC[ i ] == PhaseType.Vapour )
          {
            VaporCount += 1;
            iTemp2 = i;
          }
          else if( IPhC[ i ] == PhaseType.Liquid || IPhC[ i ] == PhaseType.Aqueous )
          {
            liquids[ LiquidCount ] = i;
            LiqPhs[ LiquidCount ] = IPh[ i ];            
            LiquidCount += 1;
          }
        }

        // Exactly one vapour and two liquid or aqueous phases are required; any other mix throws.
        if( VaporCount != 1 || LiquidCount != 2 )
        {
          throw new Exception( "Unexpected Phase Type In 3 Phases" );
        }

        if( mCalculatedPhases == CalculatedPhasesEnum.VapourLiquid )
        {
          Stream.NumberOfPhases = 2;
          Stream.SetPhaseValueByID( 1, IPh[ iTemp2 ] );
          oldCM = mCM;
          mCM = CombinationMethodForLiquidPhases.HysysMethodForWater_Oil;

          IP = new Phase();
          IP = ( IPhase ) IPh[ 0 ].Clone();
          // Both liquids are combined into one phase under the water–oil method, and mCM is then
          // put back.
          CombinePhases( LiqPhs, IP );
          IP.PhaseType = PhaseType.Liquid;
          IP.MolarVapourFraction.Value = 0;

          Stream.SetPhaseValueByID( 2, IP );

          mCM = oldCM;
        }
        else if( mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid )
        {
          Stream.SetPhaseValueByID( 1, IPh[ iTemp2 ] );

          // The lighter Liquid goes to slot 2 and the other liquid to slot 3.
          if( LiqPhs[ 0 ].Density.Value < LiqPhs[ 1 ].Density.Value &&
            LiqPhs[ 0 ].PhaseType == PhaseType.Liquid )
          {
            Stream.SetPhaseValueByID( 2, LiqPhs[ 0 ] );
            Stream.SetPhaseValueByID( 3, LiqPhs[ 1 ] );
          }
          else
          {
            Stream.SetPhaseValueByID( 2, LiqPhs[ 1 ] );
            Stream.SetPhaseValueByID( 3, LiqPhs[ 0 ] );
          }
        }
      }
      catch( Exception e )
      {
        throw new Exception( "AdjustEquilibriumPhases3" , e);
      }
    }

    protected int getPropertyIDByType( PropertyType propType )
    {
      try
      {
        int RetVal;

        switch( propType )
        {
          case PropertyType.Enthalpy:
            RetVal = this.mID_H;
            break;
          case PropertyType.Entropy:
            RetVal = this.mID_S;
            break;
          case PropertyType.Cp:
            RetVal = this.mID_Cp;
            break;
          case PropertyType.Cv:
            RetVal = this.mID_Cv;
            break;
          case PropertyType.Density:
            // Density maps to the molar volume ID because CalculateProperty converts it as dMW
            // divided by molar volume.
            RetVal = this.mID_MV;
            break;
          case PropertyType.SurfaceTension:
            RetVal = this.mID_ST;
            break;
          case PropertyType.Conductivity:
            RetVal = this.mID_TC;
            break;
          case PropertyType.Viscosity:
            RetVal = this.mID_VIS;
            break;
          case PropertyType.SonicVelocity:
            RetVal = this.mID_SV;
            break;
          case PropertyType.DerivativeOfDensityToPressure:
            RetVal = this.mID_dPressure;
            break;
          case PropertyType.DerivativeOfDensityToTemperature:
            RetVal = this.mID_dTemperature;
            break;
          default:
            // Any type not listed, including the overall phase properties, throws.
            throw new Exception( "Unsupported property type." );
        }

        return ( RetVal );
      }
      catch( Exception e )
      {
        throw e;
      }
    }

    internal string getEncrptedLicenceName( string name )
    {
      string EncryptedResult = null;
      char[] chars = name.ToCharArray();
      int i = chars.Length;

      try
      {
        for( int j = 0; j < i; j++ )
        {
          // Each character code is lowered by 15; for example 'a' (97) becomes 'R' (82). An empty
          // name returns null, because the result starts as null and the loop never runs.
          int offset = chars[ j ] - 15;
          chars[ j ] = ( char ) offset;
          EncryptedResult = EncryptedResult + chars[ j ].ToString();
        }

        return EncryptedResult;
      }
      catch( Exception e )
      {
        throw e;
      }
    }

    internal bool checkLicense( string name )
    {
      string dummyStr = "";
      string license = null;
      int licenseCookie = 0;

      try
      {
        license = getEncrptedLicenceName( name );
        // The current licenseCookie field goes in and the cookie comes back through out; a false
        // result or a zero cookie throws.
        bool returnValue = server.RegisterSoftLicense( license, "", 0, this.licenseCookie, out licenseCookie );

        if( !returnValue || licenseCookie == 0 )
        {
          throw new Exception( server.GenerateErrorMessageFromLastError( dummyStr ) );
        }

        // Only the exact flash-manager name stores into flashManagerCookie; any other name stores
        // into propManagerCookie.
        if( name == "GARMEREX_Thermo_FlashMgr" )
        {
          flashManagerCookie = licenseCookie;
        }
        else
        {
          propManagerCookie = licenseCookie;
        }

        return returnValue;
      }
      catch( Exception e )
      {
        throw new Exception( "checkLicense failed. ", e );
      }
    }

    internal virtual void getComponentsFromCOMThermo( IFlowStream stream )
    {
      IPhase ph = null;
      int iCount = 0;
      COTHCompound cmpd = null;
      int iID = -32726;
      string sCompoundName = null;
      double molWt = ( double )ERROR.INIT;
      int i = ( int )ERROR.INIT;
      string dummyString = null;

      try
      {
        if( stream == null )
        {
          throw new ArgumentNullException();
        }

        ph = stream.GetPhaseByID( 0 );
        iCount = mCompoundCollection.NumberOfCompounds;
        // mComponents is replaced before the count check, so a mismatch leaves it as an array of
        // null entries.
        mComponents = new IComponent[ iCount ];
        if( iCount != ph.NumberOfCompounds )
        {
          throw new Exception( "Component Count Mismatch" );
        }

        for( int j = 0; j < iCount; j++ )
        {
          mCompoundCollection.GetBasicCompound( j, out cmpd );
          sCompoundName = ( ( COTHCompoundClass )cmpd ).Name;
          iID = ( ( IBasicCompound )cmpd ).ZenrevikID;
          molWt = ( ( IBasicCompound )cmpd ).get_MW( 273.15, 100000, tagExtrapolationEnum.EXTRAPOLATIONENUM_COMCALCPK, out i );

          // Compounds with engine ID 19, or with a molecular weight within 1e-3 of 18.016, are
          // given the alias "Water".
          if( iID == 19 || Math.Abs( molWt - 18.016 ) < 1.0E-03 )
          {
            dummyString = "Water";
          }
          else
          {
            dummyString = "";
          }
          mComponents[ j ] = new Component( sCompoundName, iID, molWt, dummyString );
          ph.GetComponent( j ).UpdateByValue( mComponents[ j ] );
        }

        // mReady false forces SetComposition before the next flash.
        mReady = false;
        mLastStreamID = stream.StreamID;
      }
      catch( Exception e )
      {
        throw new Exception( "getComponentsFromCOMThermo failed. ", e );
      }
    }

    #endregion Sub-Methods

    /// <summary>
    /// Disposes of the Physical Property Package
    /// </summary>
    public override void Dispose()
    {
      // Dropping the engine references lets the COM objects be released; mPER is nulled too, so
      // InitComThermoObjects would create a new registry.
      this.mBasicPhase = null;
      this.mCompoundCollection = null;
      this.mFlashManager = null;
      this.mIPM = null;
      this.mPER = null;
      this.mPhaseCollection = null;
      this.mPropertyManager = null;
      this.mThermoProperty = null;

      base.Dispose();
    }

    #endregion Methods

    #region Internal Enumerations

    /// <summary>
    /// What to reset in the ResetProperties function of the Phase Objects
    /// </summary>
    protected enum ResetPropertiesEnum : int
    {
      /// <summary>
      /// Bit flags: eKeepState (127) is the sum of the seven flags from 1 to 64, and
      /// eKeepComposition (128) is a separate bit.
      /// </summary>
      eKeepNothing = 0,
      eKeepStatus = 1,
      eKeepType = 2,
      eKeepFraction = 4,
      eKeepPressure = 8,
      eKeepTemperature = 16,
      eKeepEntropy = 32,
      eKeepEnthalpy = 64,
      eKeepState = 127,
      eKeepComposition = 128
    };

    #endregion Internal Enumerations
  }
}
