/*
 * Builds a two-dimensional table of flashed flow streams over two independent variables and
 * answers property-package requests from it. X is always the first flash specification and Y the
 * second. Initialise fixes the axes, the flash type and the wrapped package (pIPPP, created lazily
 * by setIPPP and createIPPP). GenerateTable then flashes a clone of the template stream at every
 * grid point, appends it to lclFlowStreams and records its position in lclxy2item. The Extend
 * methods insert axis values and flash the new rows or columns, keeping the map in step. Lookups
 * interpolate bilinearly from the brackets that the last Find on each axis left. ScreenData
 * refines a PT table against fresh flashes, and the ADM and CSV writers export it.
 */
namespace BelneLia.Hydraulics.PropertyUtilities
{
    using BelneLia.Components.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid and ProgId attributes give the class a fixed COM identity, so COM clients can
    /// create it by that ProgId and use it through the two interfaces it implements.
    /// </summary>
    [Guid("BB467ADA-100A-4D14-8913-81188559C27E"), ProgId("Utility.TableInterpolatorPropPackage")]
    public class ImpIPPPWithTableInterpolator : IPPPWithTableInterpolator, IPhysicalPropertyPackage
    {
        /// <summary>
        /// Enthalpy-base switch handed to every package that createIPPP makes. createIPPP
        /// overwrites it for most package bases, so a value set beforehand is kept by only one
        /// base, and there only if it is not Undefined.
        /// </summary>
        private BooleanSwitchEnum checkHBase = BooleanSwitchEnum.Undefined;
        /// <summary>
        /// An empty path makes setIPPP start a new package from the stream template instead of from
        /// a file. The file-path Initialise stores a path here only after checking that the file
        /// exists.
        /// </summary>
        private string ctfPath = "";
        /// <summary>
        /// The wrapped package that does every real flash, bubble-point and dew-point calculation.
        /// Once this is set, setIPPP never replaces it. Only InitFromStrings and the
        /// InternalPropPackage setter put a different package here.
        /// </summary>
        private IPhysicalPropertyPackage pIPPP;
        private IMessageLog lclMessageLog;
        /// <summary>
        /// Gate for the table methods. GenerateTable, the Extend methods, the lookups and
        /// PlotProperty throw InvalidOperationException while it is false, and the writers throw
        /// too. Initialise, ReadADMtable and both ResetComposition overloads set it.
        /// </summary>
        private bool lclInitialised;
        /// <summary>
        /// Opaque object passed unchanged to each package that createIPPP makes. It is not read
        /// anywhere else in this class.
        /// </summary>
        private object myHysysSecurity;
        /// <summary>
        /// Copied into each new package by createIPPP. Setting it after a package exists does not
        /// reach that package.
        /// </summary>
        private int licenseCookie;
        /// <summary>
        /// -1 marks the type as not yet chosen. The InterpolatorType setter accepts a value only
        /// while it is still negative.
        /// </summary>
        private InterpolatorOptions lclInterpolatorType = ((InterpolatorOptions)(-1));
        /// <summary>
        /// Holds the X axis values. Find returns an index for an exact hit, and -1 for a value
        /// between two grid points, with LoBracket and HiBracket naming that cell. It returns -2
        /// above the range and -3 below it.
        /// </summary>
        private IndependantVar lclxData;
        /// <summary>
        /// Holds the Y axis values, with the same Find codes and brackets as the X axis. Initialise
        /// pairs Y with X so that together they form one of the five permitted flash
        /// specifications.
        /// </summary>
        private IndependantVar lclyData;
        /// <summary>
        /// Holds every flashed or read stream, appended in the order produced. Only the Clear in
        /// ResetComposition removes streams, so the positions recorded in lclxy2item stay valid
        /// between resets.
        /// </summary>
        private StreamCollection lclFlowStreams;
        private FlashType lclFlashType;
        private IFlowStream lclStreamTemplate;
        /// <summary>
        /// Maps an (X index, Y index) pair to a position in lclFlowStreams, with -1 for a cell that
        /// holds no stream. InsertX and InsertY must follow every axis insert so that map rows and
        /// columns keep matching the axis indices.
        /// </summary>
        private ConvertXY2Item lclxy2item;
        /// <summary>
        /// -1 means no package type has been chosen. setIPPP then selects PengRobinson when it
        /// creates a package, and PPPackageType accepts a value only while this is still -1.
        /// </summary>
        private PropertyPackage lclpppType = ((PropertyPackage)(-1));
        /// <summary>
        /// When false, lookups outside the axes log an error and return an empty result. When true,
        /// GetStream, InterpolateProperty, InterpolateStream and SetStream widen the table by
        /// flashing new rows or columns and then run ScreenData. ResetComposition sets it back to
        /// false.
        /// </summary>
        private bool lclExtendMode;
        /// <summary>
        /// X grid step used to snap new axis values to whole multiples in ExtendData, and to step
        /// outward from the axis end in InterpolateStream. Those loops only move when the step is
        /// positive.
        /// </summary>
        private double lclxGrid;
        /// <summary>
        /// Y grid step, used in the same places as lclxGrid but for the Y axis.
        /// </summary>
        private double lclyGrid;
        /// <summary>
        /// Pushed to the package by setIPPP on each call and by InitFromStrings when it makes a
        /// package. The first Initialise resets it to FullSet.
        /// </summary>
        private FlashCalculationLevelEnum flashLevel = FlashCalculationLevelEnum.FullSet;
        /// <summary>
        /// Stays Unknown until an Initialise overload turns it into Default. createIPPP picks the
        /// package class from it, so a change only matters before a package is created.
        /// </summary>
        private IPPPOptionalPackageBaseEnum packageBase = IPPPOptionalPackageBaseEnum.Unknown;
        /// <summary>
        /// checkNumberOfPhases branches on it, testing the default value first, then VapourLiquid,
        /// then VapourLiquidLiquid. VapourLiquidLiquid also makes the writers add the water file or
        /// the water rows.
        /// </summary>
        private CalculatedPhasesEnum mCalculatedPhases;
        /// <summary>
        /// Liquid-combination rule that setIPPP pushes to the package on every call.
        /// GenerateTable(CalculatedPhasesEnum) switches it to DoNotCombine for VapourLiquidLiquid.
        /// </summary>
        private CombinationMethodForLiquidPhases cMethod = CombinationMethodForLiquidPhases.HysysMethodForWater_Oil;
        /// <summary>
        /// When true, GetADMtableEntry names a base property and an axis for the derivative
        /// entries, and WriteADMtable then takes slopes between neighbouring grid points instead of
        /// reading the phases' own derivatives. createIPPP and setIPPP set it. ReadADMtable clears
        /// it.
        /// </summary>
        private bool useNumericalDerivatives;

        /// <summary>
        /// Leaves the object unusable until an Initialise overload or ReadADMtable runs. The three
        /// assignments match the values the fields already hold by default.
        /// </summary>
        public ImpIPPPWithTableInterpolator()
        {
            this.lclExtendMode = false;
            this.lclInitialised = false;
            this.myHysysSecurity = null;
        }

        /// <summary>
        /// Builds a ready table in one step. Initialise reads the CTF file, then GenerateTable
        /// flashes every grid point. The message log is stored first so that anything logged during
        /// those calls reaches it.
        /// </summary>
        public ImpIPPPWithTableInterpolator(IMessageLog thisLog, string CTFFilePath, InterpolatorOptions typeOfInterpolator, PropertyType typeOfxProperty, double[] xValue, double xGrid, PropertyType typeOfyProperty, double[] yValue, double yGrid, IFlowStream workStream) : this()
        {
            this.lclInitialised = false;
            this.lclMessageLog = thisLog;
            this.Initialise(CTFFilePath, typeOfInterpolator, typeOfxProperty, xValue, xGrid, typeOfyProperty, yValue, yGrid, workStream);
            this.GenerateTable();
        }

        /// <summary>
        /// Same as the file constructor, except that typeOfPPP selects the thermodynamic model.
        /// setIPPP runs at the end of Initialise after lclpppType is stored, so the chosen type
        /// reaches the new package.
        /// </summary>
        public ImpIPPPWithTableInterpolator(IMessageLog thisLog, PropertyPackage typeOfPPP, InterpolatorOptions typeOfInterpolator, PropertyType typeOfxProperty, double[] xValue, double xGrid, PropertyType typeOfyProperty, double[] yValue, double yGrid, IFlowStream workStream) : this()
        {
            this.lclInitialised = false;
            this.lclMessageLog = thisLog;
            this.Initialise(typeOfPPP, typeOfInterpolator, typeOfxProperty, xValue, xGrid, typeOfyProperty, yValue, yGrid, workStream);
            this.GenerateTable();
        }

        /// <summary>
        /// Reads tables from files instead of flashing them. The result is a PT table with no
        /// package, so it interpolates but cannot extend its grid.
        /// </summary>
        public ImpIPPPWithTableInterpolator(IMessageLog thisLog, string fName, string fWaterName) : this()
        {
            this.lclInitialised = false;
            this.lclMessageLog = thisLog;
            // A missing hydrocarbon file, or a file without PRESSURE( or TEMPERATURE( blocks,
            // surfaces here as the exception from File.ReadAllLines or from the dictionary lookup.
            this.ReadADMtable(fName, fWaterName);
        }

        /// <summary>
        /// Entry point for callers that supply a security object. It stores that object so
        /// createIPPP can pass it on, creates the package at once through setIPPP, and then sets up
        /// the axes through the package-type overload with -1, which keeps the default model. Any
        /// failure is rethrown with the message below and the original error as the inner
        /// exception.
        /// </summary>
        public void Initialise(object HysysSecurity, InterpolatorOptions typeOfInterpolator, PropertyType typeOfxProperty, double[] xValue, double xGrid, PropertyType typeOfyProperty, double[] yValue, double yGrid, IFlowStream workStream)
        {
            try
            {
                this.myHysysSecurity = HysysSecurity;
                if (packageBase == IPPPOptionalPackageBaseEnum.Unknown)
                {
                    packageBase = IPPPOptionalPackageBaseEnum.Default;
                }
                // StreamBasis takes the clone only while no template exists, so a second call
                // keeps the first template here. The package-type overload called below replaces
                // the template anyway.
                this.StreamBasis = workStream.Clone() as IFlowStream;
                // setIPPP starts a new package from the template, so the template must be set by
                // the line above before this call.
                this.setIPPP();
                this.Initialise((PropertyPackage)(-1), typeOfInterpolator, typeOfxProperty, xValue, xGrid, typeOfyProperty, yValue, yGrid, workStream);
            }
            catch (Exception E)
            {
                throw new Exception("Initialise with HSI interface failed", E);
            }
        }

        /// <summary>
        /// Throws FileNotFoundException unless the file exists and no package exists yet. The same
        /// exception is thrown when the file is present but a package was already made.
        /// </summary>
        public void Initialise(string CTFFilePath, InterpolatorOptions typeOfInterpolator, PropertyType typeOfxProperty, double[] xValue, double xGrid, PropertyType typeOfyProperty, double[] yValue, double yGrid, IFlowStream workStream)
        {
            if (System.IO.File.Exists(CTFFilePath) && (this.pIPPP == null))
            {
                // Stored before setIPPP so that setIPPP finds it and starts the package from the
                // file instead of from the stream.
                this.ctfPath = CTFFilePath;
                this.StreamBasis = workStream.Clone() as IFlowStream;
                if (packageBase == IPPPOptionalPackageBaseEnum.Unknown)
                {
                    packageBase = IPPPOptionalPackageBaseEnum.Default;
                }
                this.setIPPP();
            }
            else
            {
                throw new FileNotFoundException("Specified *.ctf file does not exist");
            }
            // The package already exists at this point, so the setIPPP inside the chained call
            // only refreshes its settings while the axes and flash type are set up.
            this.Initialise((PropertyPackage)(-1), typeOfInterpolator, typeOfxProperty, xValue, xGrid, typeOfyProperty, yValue, yGrid, workStream);
        }

        /// <summary>
        /// Axis set-up runs only on the first call, while lclxData is null. Later calls replace the
        /// template and mark the object ready, but keep the existing axes, streams, grid steps and
        /// flash type.
        /// </summary>
        public void Initialise(PropertyPackage typeOfPPP, InterpolatorOptions typeOfInterpolator, PropertyType typeOfxProperty, double[] xValue, double xGrid, PropertyType typeOfyProperty, double[] yValue, double yGrid, IFlowStream workStream)
        {
            // Replaced on every call, unlike StreamBasis, which accepts a template only once.
            this.lclStreamTemplate = workStream.Clone() as IFlowStream;
            if (this.lclxData == null)
            {
                //
                // Determine the type of Flash
                //
                switch (((int)typeOfxProperty + (int)typeOfyProperty))
                {
                    // Each label is the sum of its pair's PropertyType values. X must be the first
                    // property of the flash, and with X fixed the sum leaves only one Y.
                    case (int)PropertyType.Pressure + (int)PropertyType.Temperature: if (typeOfxProperty == PropertyType.Pressure) { this.lclFlashType = FlashType.PTFlash; break; } else { goto default; }
                    case (int)PropertyType.Pressure + (int)PropertyType.Entropy: if (typeOfxProperty == PropertyType.Pressure) { this.lclFlashType = FlashType.PSFlash; break; } else { goto default; }
                    case (int)PropertyType.Pressure + (int)PropertyType.Enthalpy: if (typeOfxProperty == PropertyType.Pressure) { this.lclFlashType = FlashType.PHFlash; break; } else { goto default; }
                    case (int)PropertyType.Temperature + (int)PropertyType.Enthalpy: if (typeOfxProperty == PropertyType.Temperature) { this.lclFlashType = FlashType.THFlash; break; } else { goto default; }
                    case (int)PropertyType.Temperature + (int)PropertyType.Entropy: if (typeOfxProperty == PropertyType.Temperature) { this.lclFlashType = FlashType.TSFlash; break; } else { goto default; }
                    // Any other pair lands here, and so does a permitted pair given in the wrong
                    // order, e.g. Temperature as X with Pressure as Y.
                    default:
                        {
                            this.lclInitialised = false;
                            throw new ArgumentOutOfRangeException("The independant variables requested are not permitted");
                        }
                }

                //
                // Initialise the table interpolator
                //
                this.lclInterpolatorType = typeOfInterpolator;
                // The arrays passed in become the grid that GenerateTable will flash. Their order
                // is the order that Find and Insert work with.
                this.lclxData = new IndependantVar(typeOfxProperty, xValue);
                this.lclyData = new IndependantVar(typeOfyProperty, yValue);
                this.lclFlowStreams = new StreamCollection();
                // The map is sized from the starting axis lengths. Later growth goes only through
                // InsertX and InsertY.
                this.lclxy2item = new ConvertXY2Item(xValue.Length, yValue.Length);

                //
                // Initialise the Physical Property Package
                //
                this.lclpppType = typeOfPPP;
                // The grid steps are only read when the table is widened, by ExtendData and
                // InterpolateStream.
                this.lclxGrid = xGrid;
                this.lclyGrid = yGrid;
                // Resets the flash level to FullSet on the first set-up, overriding any FlashLevel
                // set before. setIPPP pushes it to the package below.
                this.flashLevel = FlashCalculationLevelEnum.FullSet;
                if (packageBase == IPPPOptionalPackageBaseEnum.Unknown)
                {
                    packageBase = IPPPOptionalPackageBaseEnum.Default;
                }
                // Creates the package if the other Initialise overloads did not, otherwise only
                // pushes the current settings to it.
                this.setIPPP();
            }
            // Set even on later calls that skipped the set-up block, so a repeated Initialise
            // still leaves the object ready.
            this.lclInitialised = true;
        }

        /// <summary>
        /// Starts the table again for a new composition. It drops every stored stream and map
        /// entry, takes a clone of the new stream as template, turns extension off and flashes the
        /// current axes again. The axes keep any values that earlier extensions added.
        /// </summary>
        public void ResetComposition(IFlowStream NewStreamBasis)
        {
            // Set first, because GenerateTable refuses to run on an object that is not
            // initialised.
            this.lclInitialised = true;
            this.lclFlowStreams.Clear();
            this.lclxy2item.Clear();
            this.lclStreamTemplate = NewStreamBasis.Clone() as IFlowStream;
            // Back to false, so lookups outside the axes fail until the caller turns extension on
            // again.
            this.Mode = false;
            this.GenerateTable();
        }

        /// <summary>
        /// Widens the table so that the cell containing (xValue, yValue) has a stream at all four
        /// corners. An axis that was exceeded gets two grid-aligned values on that side, and an
        /// in-range axis uses its current bracket. Only the corners that have no stream are
        /// flashed. The method ends in the error log when neither axis was out of range or when
        /// neither got a cell.
        /// </summary>
        public void ExtendData(double xValue, double yValue)
        {
            // xLo and yLo become the lower X and Y indices of the target cell. -1 means no cell
            // has been chosen yet.
            int xLo = -1, yLo = -1;
            // The Find codes stored in these two decide which of the branches below widens each
            // axis.
            int xIndex = -1, yIndex = -1;
            IFlowStream pStream;

            //
            //  Check that Interpolator has been initialised
            //
            if (this.lclInitialised == true)
            {
                //
                //  Check to determine if range extension is necessary
                //
                xIndex = this.lclxData.Find(xValue);
                yIndex = this.lclyData.Find(yValue);
                if ((xIndex < 0) || (yIndex < 0))
                {
                    //
                    //  Determine upper and lower brackets
                    //
                    double newX, tmpxValue;
                    double newY, tmpyValue;

                    // Default grid-aligned pair around xValue, used only if xLo is still -1 after
                    // the branches below. For example, xValue 153 with grid 10 gives newX 150 and
                    // tmpxValue 160.
                    newX = (int)(xValue / this.lclxGrid) * this.lclxGrid;
                    tmpxValue = newX + this.lclxGrid;
                    // Extend the data range of X
                    if (xIndex == -3)
                    {
                        //
                        //  Extend the existing bound with two extrapolated values
                        //
                        tmpxValue = this.lclxData[0] - (int)((this.lclxData[0] - xValue) / this.lclxGrid) * this.lclxGrid;
                        // tmpxValue counts whole grid steps down from the first value towards
                        // xValue, and newX lies one step below it. First value 100, xValue 73 and
                        // grid 10 give 2 steps, so tmpxValue is 80 and newX is 70, and the new
                        // cell 70..80 holds 73.
                        newX = tmpxValue - this.lclxGrid;
                        // Both inserts go at the low end, and newX goes in last so that it ends up
                        // at index 0 and becomes xLo. Each insert must be mirrored in the map, or
                        // the map columns drift away from the axis.
                        xLo = this.lclxData.Insert(tmpxValue, -3);
                        this.lclxy2item.InsertX(xLo);
                        xLo = this.lclxData.Insert(newX, -3);
                        this.lclxy2item.InsertX(xLo);
                    }

                    if (xIndex == -2)
                    {
                        //
                        //  Extend the existing bound with two extrapolated values
                        //
                        newX = this.lclxData[this.lclxData.Length() - 1] + (int)((xValue - this.lclxData[this.lclxData.Length() - 1]) / this.lclxGrid) * this.lclxGrid;
                        // newX counts whole grid steps up from the last value. Last value 200,
                        // xValue 227 and grid 10 give newX 220 and tmpxValue 230, so the cell
                        // 220..230 holds 227.
                        tmpxValue = newX + this.lclxGrid;
                        xLo = this.lclxData.Insert(newX, -2);
                        this.lclxy2item.InsertX(xLo);
                        xLo = this.lclxData.Insert(tmpxValue, -2);
                        this.lclxy2item.InsertX(xLo);
                        // Insert returned the index of tmpxValue. One less is the index of newX,
                        // the lower corner of the cell that holds xValue.
                        xLo -= 1;
                    }

                    if (xIndex >= -1)
                    {
                        // For a value between grid points, the bracket left by Find names the cell
                        // directly.
                        xLo = this.lclxData.LoBracket;
                    }

                    // Same default pair for the Y axis, used only if yLo is still -1 after the Y
                    // branches.
                    newY = (int)(yValue / this.lclyGrid) * this.lclyGrid;
                    tmpyValue = newY + this.lclyGrid;
                    // Extend the data range of Y
                    if (yIndex == -3)
                    {
                        //
                        //  Extend the existing bound with two extrapolated values
                        //
                        tmpyValue = this.lclyData[0] - (int)((this.lclyData[0] - yValue) / this.lclyGrid) * this.lclyGrid;
                        // Mirrors the X case. First value 50, yValue 31 and grid 5 give 3 steps,
                        // so tmpyValue is 35 and newY is 30.
                        newY = tmpyValue - this.lclyGrid;
                        yLo = this.lclyData.Insert(tmpyValue, -3);
                        this.lclxy2item.InsertY(yLo);
                        yLo = this.lclyData.Insert(newY, -3);
                        this.lclxy2item.InsertY(yLo);
                    }

                    if (yIndex == -2)
                    {
                        //
                        //  Extend the existing bound with two extrapolated values
                        //
                        newY = this.lclyData[this.lclyData.Length() - 1] + (int)((yValue - this.lclyData[this.lclyData.Length() - 1]) / this.lclyGrid) * this.lclyGrid;
                        // Last value 80, yValue 93 and grid 5 give newY 90 and tmpyValue 95.
                        tmpyValue = newY + this.lclyGrid;
                        yLo = this.lclyData.Insert(newY, -2);
                        this.lclxy2item.InsertY(yLo);
                        yLo = this.lclyData.Insert(tmpyValue, -2);
                        this.lclxy2item.InsertY(yLo);
                        yLo -= 1;
                    }

                    if (yIndex >= -1)
                    {
                        yLo = this.lclyData.LoBracket;
                    }
                    //
                    // Check whether a bracket has been found
                    //
                    if ((xLo != -1) || (yLo != -1))
                    {
                        //
                        //  Process the extended values for X parameter
                        //
                        if (xLo == -1)
                        {
                            // An axis that still has no cell gets its default grid value. If Find
                            // puts that value outside the axis (-2 or -3), it is inserted there
                            // and the map grows with it, and xLo is then read from LoBracket.
                            xIndex = this.lclxData.Find(tmpxValue);
                            if (xIndex < -1)
                            {
                                xIndex = this.lclxData.Insert(tmpxValue, xIndex);
                                this.lclxy2item.InsertX(xIndex);
                            }
                            xLo = this.lclxData.LoBracket;
                        }

                        //
                        //  Process the extended values for Y parameter
                        //
                        if (yLo == -1)
                        {
                            yIndex = this.lclyData.Find(tmpyValue);
                            if (yIndex < -1)
                            {
                                yIndex = this.lclyData.Insert(tmpyValue, yIndex);
                                this.lclxy2item.InsertY(yIndex);
                            }
                            yLo = this.lclyData.LoBracket;
                        }

                        new Phase();
                        try
                        {
                            // setIPPP makes sure a package exists. The template is then flashed
                            // once at the requested point before any corner is flashed, and a
                            // failure here is rethrown as it is.
                            this.setIPPP();
                            this.pIPPP.FlashStream(this.lclStreamTemplate, this.lclFlashType, xValue, yValue);
                        }
                        catch (Exception E)
                        {
                            throw E;
                        }
                        //
                        //  Cycle through new positions and parameterrs and obtain the corresponding flow streams
                        //
                        for (int j = yLo; j <= (yLo + 1); j++)
                        {
                            //
                            // Cycle through all new X-values
                            //
                            for (int i = xLo; i <= (xLo + 1); i++)
                            {
                                // Visits the four corners xLo..xLo+1 by yLo..yLo+1. Corners lie on
                                // grid values, so GetStream finds them in range and returns null
                                // only for a cell with no stream, and only such cells are flashed.
                                if (this.GetStream(this.lclxData.GetValue(i), this.lclyData.GetValue(j)) == null)
                                {
                                    //
                                    //  The stream does not exist, need to flash the new data
                                    //
                                    pStream = new FlowStream();
                                    // A clone of the template is flashed and stored, so each
                                    // corner owns its own stream object.
                                    pStream = this.lclStreamTemplate.Clone() as IFlowStream;

                                    //
                                    // Flash the stream
                                    //
                                    this.pIPPP.FlashStream(pStream, this.lclFlashType, this.lclxData.GetValue(i), this.lclyData.GetValue(j));

                                    //
                                    // Append the stream to the StreamCollection
                                    //
                                    this.lclFlowStreams.Add(pStream);

                                    //
                                    // Associate the new stream with its 2-D lookup
                                    //
                                    this.lclxy2item[i, j] = this.lclFlowStreams.Count - 1;
                                }
                            }
                        }
                        // Returns without logging once the corners are filled.
                        return;
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("Interpolator must be initialised before continuing");
            }
            // Reached when neither axis was out of range, or when no cell could be set on either
            // axis.
            if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Failed to extend property table range (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
        }

        /// <summary>
        /// Adds the single value xValue to the X axis, at either end or between two values as Find
        /// reports, and flashes one new stream for every Y value. Each stream is stored and mapped
        /// into the new column. Unlike ExtendData, the value is not snapped to the grid. A value
        /// already on the axis skips all of this and ends in the error log.
        /// </summary>
        public void ExtendXdata(double xValue)
        {
            int xIndex = -1;
            bool result = true;

            //
            //  Check that Interpolator has been initialised
            //
            if (this.lclInitialised == true)
            {
                //
                //  Check to determine if range extension is necessary
                //
                xIndex = this.lclxData.Find(xValue);
                if (xIndex < 0)
                {
                    IFlowStream pStream;

                    new Phase();
                    try
                    {
                        this.setIPPP();
                        // The template flash at (xValue, first Y) runs before the axis changes, so
                        // a failing flash throws before anything is inserted.
                        this.pIPPP.FlashStream(this.lclStreamTemplate, this.lclFlashType, xValue, this.lclyData.GetValue(0));
                    }
                    catch (Exception E)
                    {
                        throw E;
                    }

                    // Read before the insert; inserting an X value leaves the Y length unchanged.
                    int yLength = this.lclyData.Length();

                    //
                    //  Extend the existing bounds with an additional X-value
                    //

                    xIndex = this.lclxData.Insert(xValue, xIndex);
                    // Insert is given the Find code so it can place the value at the low end, the
                    // high end or inside, and InsertX mirrors that position in the map.
                    this.lclxy2item.InsertX(xIndex);

                    //
                    //  Cycle through new position and parameter and obtain the corresponding flow stream
                    //
                    for (int j = 0; j < yLength; j++)
                    {
                        pStream = new FlowStream();
                        pStream = this.lclStreamTemplate.Clone() as IFlowStream;

                        //
                        // Flash the stream
                        //
                        this.pIPPP.FlashStream(pStream, this.lclFlashType, this.lclxData.GetValue(xIndex), this.lclyData.GetValue(j));
                        // Normalises the new stream's phase layout before it is stored. Only the
                        // result for the last Y value survives the loop.
                        result = this.checkNumberOfPhases(pStream);

                        //
                        // Append the stream to the StreamCollection
                        //
                        this.lclFlowStreams.Add(pStream);

                        //
                        // Associate the new stream with its 2-D lookup
                        //
                        this.lclxy2item[xIndex, j] = this.lclFlowStreams.Count - 1;
                    }
                    // When the last point holds a two-phase state, the method returns without
                    // logging. Otherwise it falls through to the error log.
                    if (result == true)
                    {
                        return;
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("Interpolator must be initialised before continuing");
            }
            if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Failed to extend property table range (X = " + xValue.ToString() + " )");
        }

        /// <summary>
        /// Same as ExtendXdata with the axes swapped. It adds one unsnapped Y value and flashes one
        /// stream per X value into the new row. Only the result for the last X value decides
        /// between a quiet return and the error log.
        /// </summary>
        public void ExtendYdata(double yValue)
        {
            int yIndex = -1;
            bool result = true;

            //
            //  Check that Interpolator has been initialised
            //
            if (this.lclInitialised == true)
            {
                //
                //  Check to determine if range extension is necessary
                //
                yIndex = this.lclyData.Find(yValue);
                if (yIndex < 0)
                {
                    IFlowStream pStream;

                    new Phase();
                    try
                    {
                        this.setIPPP();
                        // The template flash at (first X, yValue) runs before the insert, so a
                        // failing flash leaves the axes unchanged.
                        this.pIPPP.FlashStream(this.lclStreamTemplate, this.lclFlashType, this.lclxData.GetValue(0), yValue);
                    }
                    catch (Exception E)
                    {
                        throw E;
                    }

                    // Read before the insert; a new Y value does not change the X length.
                    int xLength = this.lclxData.Length();

                    //
                    //  Extend the existing bounds with an additional Y-value
                    //

                    yIndex = this.lclyData.Insert(yValue, yIndex);
                    // Keeps the map rows in step with the Y axis at the index that Insert
                    // returned.
                    this.lclxy2item.InsertY(yIndex);

                    //
                    //  Cycle through new position and parameter and obtain the corresponding flow stream
                    //
                    for (int i = 0; i < xLength; i++)
                    {
                        pStream = new FlowStream();
                        pStream = this.lclStreamTemplate.Clone() as IFlowStream;

                        //
                        // Flash the stream
                        //
                        this.pIPPP.FlashStream(pStream, this.lclFlashType, this.lclxData.GetValue(i), this.lclyData.GetValue(yIndex));
                        // Normalises each new stream's phases. The value kept after the loop is
                        // the one for the last X.
                        result = this.checkNumberOfPhases(pStream);
                        //
                        // Append the stream to the StreamCollection
                        //
                        this.lclFlowStreams.Add(pStream);

                        //
                        // Associate the new stream with its 2-D lookup
                        //
                        this.lclxy2item[i, yIndex] = this.lclFlowStreams.Count - 1;
                    }

                    // True means that the last flashed point had both vapour and a liquid.
                    if (result == true)
                    {
                        return;
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("Interpolator must be initialised before continuing");
            }
            if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Failed to extend property table range (Y = " + yValue.ToString() + " )");
        }

        /// <summary>
        /// Flashes a clone of the template at every (X, Y) grid point, X outer and Y inner. Each
        /// stream is normalised with checkNumberOfPhases, appended and recorded in the map. Nothing
        /// is cleared first, so on a table that already holds streams the map is pointed at the new
        /// copies; ResetComposition clears before calling this. Every failure, the not-initialised
        /// case included, is rethrown wrapped as "Generate Table Failed".
        /// </summary>
        public void GenerateTable()
        {
            try
            {
                //
                //  Check that Interpolator has been initialised
                //
                if (this.lclInitialised == true)
                {
                    //
                    //  Cycle in nested loops about selected range of X and Y variables
                    //
                    IFlowStream pStream;

                    new Phase();
                    try
                    {
                        // setIPPP creates the package for the first table. The template is then
                        // flashed at the first grid point before the loops run.
                        this.setIPPP();
                        pIPPP.FlashStream(this.lclStreamTemplate, this.lclFlashType, this.lclxData.GetValue(0), this.lclyData.GetValue(0));
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                    // Inclusive upper bounds. With 4 X and 3 Y values this flashes 12 streams, and
                    // when the collection starts empty they sit at positions 0..11, with (i, j) at
                    // i*3+j.
                    int xLength = this.lclxData.Length() - 1,
                        yLength = this.lclyData.Length() - 1;

                    for (int i = 0; i <= xLength; i++)
                    {
                        for (int j = 0; j <= yLength; j++)
                        {
                            pStream = this.lclStreamTemplate.Clone() as IFlowStream;

                            //
                            // Flash the stream
                            //
                            this.pIPPP.FlashStream(pStream, this.lclFlashType, this.lclxData.GetValue(i), this.lclyData.GetValue(j));

                            // The result is not checked, so a point without both vapour and liquid
                            // is still stored.
                            this.checkNumberOfPhases(pStream);
                            //
                            // Append the stream to the StreamCollection
                            //
                            this.lclFlowStreams.Add(pStream);

                            //
                            // Associate the new stream with its 2-D lookup
                            //
                            this.lclxy2item[i, j] = this.lclFlowStreams.Count - 1;
                        }
                    }
                }
                else
                {
                    throw new InvalidOperationException("Interpolator must be initialised before continuing");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Generate Table Failed", ex);
            }
        }

        /// <summary>
        /// Rearranges a flashed stream's phases into the layout the table uses and reports whether
        /// the flash itself found vapour and at least one liquid. The flags are taken before any
        /// change, so phases added later do not alter the result. The rearrangement depends on
        /// mCalculatedPhases. Afterwards every phase with zero molar fraction has its table
        /// properties zeroed, and DoInterpolation and fillPhase test for those zeros.
        /// </summary>
        private bool checkNumberOfPhases(IFlowStream workStream)
        {
            IPhase pPhase = null;
            bool haveVapour = false;
            bool haveMainLiquid = false;
            bool haveAqLiquid = false;
            bool mergeLiquidPhases = false;
            bool result = false;
            bool isGlycol = false;

            try
            {
                // check what kind of phases we have
                pPhase = workStream.GetPhaseByType(PhaseType.Vapour);
                if (pPhase != null)
                {
                    haveVapour = true;
                }

                pPhase = workStream.GetPhaseByType(PhaseType.Liquid);
                if (pPhase != null)
                {
                    haveMainLiquid = true;
                }

                pPhase = workStream.GetPhaseByType(PhaseType.Aqueous);
                if (pPhase != null)
                {
                    haveAqLiquid = true;
                }

                // Either kind of liquid, hydrocarbon or aqueous, counts as the liquid side of the
                // vapour-liquid pair.
                if ((haveMainLiquid == true) || (haveAqLiquid == true))
                {
                    mergeLiquidPhases = true;
                }
                if (mergeLiquidPhases == true)
                {
                    // Gateway 4.0 Flash fails to distinguish between hydrocarbon liquid phase and glycol when there is no vapour phase.
                    if (workStream.NumberOfPhases == 2)
                    {
                        // With two phases, no vapour and no aqueous phase, the second phase is
                        // neither vapour nor water, so it is reported as a second non-aqueous
                        // liquid.
                        if ((haveVapour == false) && (haveAqLiquid == false))
                        {
                            isGlycol = true;
                        }
                    }
                    else if (workStream.NumberOfPhases == 3)
                    {
                        //Gateway 4.0 Flash offers the possibility for the presence of a non-aqueous second liquid.
                        if (haveAqLiquid == false)
                        {
                            isGlycol = true;
                        }
                    }
                }

                // Only a warning; the stream is processed as usual afterwards.
                if ((isGlycol == true) && (this.lclMessageLog != null)) this.lclMessageLog.Add(MessageLogType.WarningEvent, "Non aqueous liquid phase detected as second liquid phase.");

                // Default setting: the stream must end with one vapour and one liquid phase. A
                // missing side is added as a new phase at the next ID, and an aqueous phase is
                // relabelled Liquid.
                if (this.mCalculatedPhases == default(CalculatedPhasesEnum))
                {
                    // we have to have two phases!

                    if ((haveVapour == false) && (mergeLiquidPhases == false))
                    {
                        // A stream with neither side cannot be turned into the pair, so the check
                        // stops here.
                        throw new Exception("Neither liquid nor vapour detected in flow stream.");
                    }
                    if (haveVapour == false)
                    {
                        // create a dummy vapour phase
                        workStream.NumberOfPhases++;
                        // Phase IDs count from 1, so the added phase sits at the new count. Two
                        // phases become three, and ID 3 is the new one, which is given the missing
                        // type.
                        pPhase = workStream.GetPhaseByID(workStream.NumberOfPhases);
                        pPhase.PhaseType = PhaseType.Vapour;
                    }
                    if (mergeLiquidPhases == false)
                    {
                        // create a dummy liquid phase
                        workStream.NumberOfPhases++;
                        pPhase = workStream.GetPhaseByID(workStream.NumberOfPhases);
                        pPhase.PhaseType = PhaseType.Liquid;
                    }
                    // relabel water phase
                    pPhase = workStream.GetPhaseByType(PhaseType.Aqueous);
                    if (pPhase != null)
                    {
                        pPhase.PhaseType = PhaseType.Liquid;
                    }
                }
                else if (this.mCalculatedPhases == CalculatedPhasesEnum.VapourLiquid)
                {
                    // relabel water phase
                    pPhase = workStream.GetPhaseByType(PhaseType.Aqueous);
                    // For VapourLiquid only this relabelling applies; no phases are added and
                    // nothing is reordered.
                    if (pPhase != null)
                    {
                        pPhase.PhaseType = PhaseType.Liquid;
                    }
                }
                else if (this.mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid)
                {
                    // we have to rescale the vapour and liquid fractions and set the fraction of the water
                    // phase to one
                    pPhase = workStream.GetPhaseByID(workStream.NumberOfPhases);
                    pPhase.PhaseType = PhaseType.Aqueous;
                    double tmpSum = 0;
                    pPhase = workStream.GetPhaseByType(PhaseType.Vapour);
                    if (pPhase != null)
                    {
                        tmpSum += pPhase.MolarFraction.Value;
                    }
                    pPhase = workStream.GetPhaseByType(PhaseType.Liquid);
                    if (pPhase != null)
                    {
                        tmpSum += pPhase.MolarFraction.Value;
                    }
                    // Rescales vapour and liquid to shares of their own sum. Vapour 0.3 and liquid
                    // 0.5 give tmpSum 0.8, and then 0.375 and 0.625. If both are absent or zero,
                    // tmpSum stays 0 and nothing is divided.
                    if (tmpSum > 0)
                    {
                        pPhase = workStream.GetPhaseByType(PhaseType.Vapour);
                        if (pPhase != null)
                        {
                            pPhase.MolarFraction.Value = pPhase.MolarFraction.Value / tmpSum;
                        }
                        pPhase = workStream.GetPhaseByType(PhaseType.Liquid);
                        if (pPhase != null)
                        {
                            pPhase.MolarFraction.Value = pPhase.MolarFraction.Value / tmpSum;
                        }
                    }
                    pPhase = workStream.GetPhaseByType(PhaseType.Aqueous);
                    if (pPhase != null)
                    {
                        // The water phase's fraction becomes 1, so it no longer sums with the two
                        // rescaled fractions.
                        pPhase.MolarFraction.Value = 1.0;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // place the vapour and liquid phases at the first two positions
            if (this.mCalculatedPhases == default(CalculatedPhasesEnum))
            {
                // Clones are taken first and cloned again into IDs 1 and 2, so vapour is phase 1
                // and liquid phase 2 even if the flash ordered them otherwise. Both types must be
                // present, and the default branch above made sure of that.
                IPhase tmpVapour = workStream.GetPhaseByType(PhaseType.Vapour).Clone() as IPhase;
                IPhase tmpLiquid = workStream.GetPhaseByType(PhaseType.Liquid).Clone() as IPhase;

                workStream.SetPhaseByID(1, tmpVapour.Clone() as IPhase);
                workStream.SetPhaseByID(2, tmpLiquid.Clone() as IPhase);
            }

            // set properties to zero if the fraction is zero
            int iPhase = 0;
            // The loop covers phase IDs 1 to the count; phase 0 is left as it is.
            int iCount = workStream.NumberOfPhases;
            for (iPhase = 0; iPhase < iCount; iPhase++)
            {
                pPhase = workStream.GetPhaseByID(iPhase + 1);
                // Exact comparison: a tiny non-zero fraction keeps its properties.
                if (pPhase.MolarFraction.Value == 0.0)
                {
                    pPhase.Density.Value = 0.0;
                    pPhase.Viscosity.Value = 0.0;
                    pPhase.InternalEnergy.Value = 0.0;
                    pPhase.DerivativeOfDensityToPressure.Value = 0.0;
                    pPhase.DerivativeOfDensityToTemperature.Value = 0.0;
                    pPhase.DerivativeOfInternalEnergyToPressure.Value = 0.0;
                    pPhase.DerivativeOfInternalEnergyToTemperature.Value = 0.0;
                    pPhase.Cp.Value = 0.0;
                    pPhase.MolecularWeight.Value = 0.0;
                    pPhase.SurfaceTension.Value = 0.0;
                }
            }

            // True only if the original flash had vapour and a liquid of either kind.
            if ((haveVapour == true)
                && (mergeLiquidPhases == true))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns the stored stream at an exact grid point. Outside the axes it either logs and
        /// returns null (Mode false), or adds the value itself, not a grid multiple, flashes the
        /// new row or column and screens the table. A value between grid points logs and returns
        /// null. A grid point without a stream returns null without logging.
        /// </summary>
        public IFlowStream GetStream(double xValue, double yValue)
        {
            //
            //  Check that Interpolator has been initialised
            //
            if (this.lclInitialised == true)
            {
                //
                // get variables required for stream collection lookup
                //
                bool rescreenData = false;
                int lclxIndex, lclyIndex, streamIndex;
                lclxIndex = this.lclxData.Find(xValue);
                lclyIndex = this.lclyData.Find(yValue);

                if (this.lclExtendMode == false)
                {
                    //
                    // report requests outside the existing range
                    //
                    if ((lclxIndex == -3) || (lclyIndex == -3))
                    {
                        // Below-range is tested first, so a request below on X and above on Y logs
                        // the "below" message.
                        if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Requested index value is below existing range (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
                        return null;
                    }
                    if ((lclxIndex == -2) || (lclyIndex == -2))
                    {
                        if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Requested index value is above existing range (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
                        return null;
                    }
                }

                // The four widening checks run in the order X-below, Y-below, X-above, Y-above.
                // Each one calls Find again, so the index becomes the new exact position of the
                // added value.
                if ((lclxIndex == -3) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the X-value range to include the new value
                    //
                    this.ExtendXdata(xValue);
                    lclxIndex = this.lclxData.Find(xValue);
                    rescreenData = true;
                }

                if ((lclyIndex == -3) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the Y-value range to include the new value
                    //
                    this.ExtendYdata(yValue);
                    lclyIndex = this.lclyData.Find(yValue);
                    rescreenData = true;
                }

                if ((lclxIndex == -2) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the X-value range to include the new value
                    //
                    this.ExtendXdata(xValue);
                    lclxIndex = this.lclxData.Find(xValue);
                    rescreenData = true;
                }

                if ((lclyIndex == -2) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the Y-value range to include the new value
                    //
                    this.ExtendYdata(yValue);
                    lclyIndex = this.lclyData.Find(yValue);
                    rescreenData = true;
                }
                //
                // Get the stream from the stream collection
                //
                if ((lclxIndex != -1) && (lclyIndex != -1))
                {
                    // A widened table is screened before lookup. ScreenData can insert more rows
                    // and columns, so the point is found again.
                    if (rescreenData)
                    {
                        this.ScreenData();
                        lclxIndex = this.lclxData.Find(xValue);
                        lclyIndex = this.lclyData.Find(yValue);
                    }
                    // Both indices must be exact grid positions to reach here; -1 falls through to
                    // the error log. A map entry of -1 marks a cell that has never held a stream.
                    streamIndex = this.lclxy2item[lclxIndex, lclyIndex];
                    if (streamIndex == -1)
                    {
                        return null;
                    }
                    return this.lclFlowStreams.Item(streamIndex);
                }
            }
            else
            {
                throw new InvalidOperationException("Interpolator must be initialised before continuing");
            }
            if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Failed to get the requested property value (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
            return null;
        }

        /// <summary>
        /// Returns the bilinear interpolation of one phase property at (xValue, yValue). Range
        /// handling matches GetStream: widened axes get the requested values themselves, and an
        /// out-of-range request with Mode false gives RealValue.FEMPTY. Unlike GetStream, a point
        /// between grid values is valid, because DoInterpolation works from the brackets that the
        /// last Find on each axis left.
        /// </summary>
        public double InterpolateProperty(PropertyType typeOfProperty, PhaseType typeOfPhase, double xValue, double yValue)
        {
            //
            //  Check that Interpolator has been initialised
            //
            if (this.lclInitialised == true)
            {
                //
                // get variables required for stream collection lookup
                //
                bool rescreenData = false;
                int lclxIndex, lclyIndex;
                lclxIndex = this.lclxData.Find(xValue);
                lclyIndex = this.lclyData.Find(yValue);

                if (this.lclExtendMode == false)
                {
                    //
                    // report requests outside the existing range
                    //
                    if ((lclxIndex == -3) || (lclyIndex == -3))
                    {
                        if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Requested index value is below existing range (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
                        return RealValue.FEMPTY;
                    }
                    if ((lclxIndex == -2) || (lclyIndex == -2))
                    {
                        if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Requested index value is above existing range (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
                        return RealValue.FEMPTY;
                    }
                }

                if ((lclxIndex == -3) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the X-value range to include the new value
                    //
                    this.ExtendXdata(xValue);
                    lclxIndex = this.lclxData.Find(xValue);
                    rescreenData = true;
                }

                if ((lclyIndex == -3) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the Y-value range to include the new value
                    //
                    this.ExtendYdata(yValue);
                    lclyIndex = this.lclyData.Find(yValue);
                    rescreenData = true;
                }

                if ((lclxIndex == -2) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the X-value range to include the new value
                    //
                    this.ExtendXdata(xValue);
                    lclxIndex = this.lclxData.Find(xValue);
                    rescreenData = true;
                }

                if ((lclyIndex == -2) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the Y-value range to include the new value
                    //
                    this.ExtendYdata(yValue);
                    lclyIndex = this.lclyData.Find(yValue);
                    rescreenData = true;
                }
                //
                // Calculate the values required
                //
                if (rescreenData)
                {
                    this.ScreenData();
                    // ScreenData moves the brackets and may insert grid values, so the point is
                    // found again.
                    lclxIndex = this.lclxData.Find(xValue);
                    lclyIndex = this.lclyData.Find(yValue);
                }
                // The index arguments are passed along, but DoInterpolation reads the bracket
                // state from lclxData and lclyData. No other Find may run between the Find calls
                // above and this call.
                return this.DoInterpolation(typeOfProperty, typeOfPhase, xValue, lclxIndex, yValue, lclyIndex);
            }
            else
            {
                throw new InvalidOperationException("Interpolator must be initialised before continuing");
            }
        }

        /// <summary>
        /// Fills every phase of workStream with properties interpolated at (xValue, yValue). With
        /// Mode true and the point outside, the axis grows one grid step at a time from its current
        /// end until it passes the value, each step flashing a full row or column, and the table is
        /// screened once at the end. With Mode false an out-of-range request logs and leaves
        /// workStream unchanged.
        /// </summary>
        public void InterpolateStream(IFlowStream workStream, double xValue, double yValue)
        {
            //
            //  Check that Interpolator has been initialised
            //
            if (this.lclInitialised == true)
            {
                //
                // get variables required for stream collection lookup
                //
                bool rescreenData = false;
                int lclxIndex, lclyIndex;
                lclxIndex = this.lclxData.Find(xValue);
                lclyIndex = this.lclyData.Find(yValue);
                double tmpValue;

                if (this.lclExtendMode == false)
                {
                    //
                    // report requests outside the existing range
                    //
                    if ((lclxIndex == -3) || (lclyIndex == -3))
                    {
                        if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Requested index value is below existing range (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
                        return;
                    }
                    if ((lclxIndex == -2) || (lclyIndex == -2))
                    {
                        if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Requested index value is above existing range (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
                        return;
                    }
                }

                if ((lclxIndex == -3) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the X-value range to include the new value
                    //
                    do
                    {
                        // Example: first X 100, grid 10, xValue 73. The loop adds 90, 80 and 70,
                        // and stops once the new first value is no longer above 73.
                        tmpValue = this.lclxData[0] - this.lclxGrid;
                        this.ExtendXdata(tmpValue);
                    } while (tmpValue > xValue);
                    lclxIndex = this.lclxData.Find(xValue);
                    rescreenData = true;
                }

                if ((lclyIndex == -3) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the Y-value range to include the new value
                    //
                    do
                    {
                        // Same stepping for Y: first Y 50, grid 5, yValue 38 add 45 and 40, then
                        // stop at 35.
                        tmpValue = this.lclyData[0] - this.lclyGrid;
                        this.ExtendYdata(tmpValue);
                    } while (tmpValue > yValue);
                    lclyIndex = this.lclyData.Find(yValue);
                    rescreenData = true;
                }

                if ((lclxIndex == -2) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the X-value range to include the new value
                    //
                    do
                    {
                        // Example: last X 200, grid 10, xValue 227. The loop adds 210, 220 and
                        // 230.
                        int idx = this.lclxData.Length() - 1;
                        tmpValue = this.lclxData[idx] + this.lclxGrid;
                        this.ExtendXdata(tmpValue);
                    } while (tmpValue < xValue);
                    lclxIndex = this.lclxData.Find(xValue);
                    rescreenData = true;
                }

                if ((lclyIndex == -2) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the Y-value range to include the new value
                    //
                    do
                    {
                        // Same stepping upward for Y. Each pass flashes one stream for every X
                        // value.
                        int idx = this.lclyData.Length() - 1;
                        tmpValue = this.lclyData[idx] + this.lclyGrid;
                        this.ExtendYdata(tmpValue);
                    } while (tmpValue < yValue);
                    lclyIndex = this.lclyData.Find(yValue);
                    rescreenData = true;
                }
                //
                // Calculate the values required
                //
                if (rescreenData)
                {
                    this.ScreenData();
                    lclxIndex = this.lclxData.Find(xValue);
                    lclyIndex = this.lclyData.Find(yValue);
                }
                // Passes the original point. DoStreamInterpolation repeats the lookup for each
                // property.
                this.DoStreamInterpolation(workStream, xValue, lclxIndex, yValue, lclyIndex);
                return;
            }
            else
            {
                throw new InvalidOperationException("Interpolator must be initialised before continuing");
            }
        }

        /// <summary>
        /// Describes entry number entry of the 23 fixed table blocks (0 to 22): the tag written
        /// before its numbers, the phase it belongs to and the property to read. For the water
        /// table the gas entries get no phase, and most other entries point at the aqueous phase
        /// instead of the liquid. With useNumericalDerivatives, derivative entries name the base
        /// property and put the axis in derivType; otherwise derivType stays Unknown.
        /// </summary>
        private void GetADMtableEntry(int entry, bool isWaterTable,
            out string entryName, out PhaseType phsType, out PropertyType propType, out PropertyType derivType)
        {
            // These defaults are what an entry number outside 0..22 returns.
            entryName = "    unknown";
            phsType = PhaseType.UnknownPhase;
            propType = PropertyType.Unknown;
            derivType = PropertyType.Unknown;

            switch (entry)
            {
                case 0:
                    // Tags keep four leading spaces and the opening bracket. WriteADMtable writes
                    // them as they are, and ReadADMtable trims them to match the keys that
                    // readADMfile stores.
                    entryName = "    GAS_MOLE_FRACTION(";
                    propType = PropertyType.MolarFraction;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    break;
                case 1:
                    entryName = "    OIL_MOLE_FRACTION(";
                    propType = PropertyType.MolarFraction;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    break;
                case 2:
                    entryName = "    GAS_DENSITY(";
                    propType = PropertyType.Density;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    break;
                case 3:
                    entryName = "    OIL_DENSITY(";
                    propType = PropertyType.Density;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    break;
                case 4:
                    entryName = "    GAS_VISCOSITY(";
                    propType = PropertyType.Viscosity;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    break;
                case 5:
                    entryName = "    OIL_VISCOSITY(";
                    propType = PropertyType.Viscosity;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    break;
                case 6:
                    entryName = "    GAS_INT_ENERGY(";
                    propType = PropertyType.InternalEnergy;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    break;
                case 7:
                    entryName = "    OIL_INT_ENERGY(";
                    propType = PropertyType.InternalEnergy;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    break;
                case 8:
                    entryName = "    GAS_DR_DP(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    // The numerical form pairs density with pressure, and GetNumericalDerivative
                    // then takes the slope between neighbouring grid points.
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.Density;
                        derivType = PropertyType.Pressure;
                    }
                    else
                    {
                        propType = PropertyType.DerivativeOfDensityToPressure;
                    }
                    break;
                case 9:
                    entryName = "    OIL_DR_DP(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.Density;
                        derivType = PropertyType.Pressure;
                    }
                    else
                    {
                        propType = PropertyType.DerivativeOfDensityToPressure;
                    }
                    break;
                case 10:
                    entryName = "    GAS_DR_DT(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.Density;
                        derivType = PropertyType.Temperature;
                    }
                    else
                    {
                        propType = PropertyType.DerivativeOfDensityToTemperature;
                    }
                    break;
                case 11:
                    entryName = "    OIL_DR_DT(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.Density;
                        derivType = PropertyType.Temperature;
                    }
                    else
                    {
                        propType = PropertyType.DerivativeOfDensityToTemperature;
                    }
                    break;
                case 12:
                    entryName = "    GAS_DU_DP(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.InternalEnergy;
                        derivType = PropertyType.Pressure;
                    }
                    else
                    {
                        propType = PropertyType.DerivativeOfInternalEnergyToPressure;
                    }
                    break;
                case 13:
                    entryName = "    OIL_DU_DP(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.InternalEnergy;
                        derivType = PropertyType.Pressure;
                    }
                    else
                    {
                        propType = PropertyType.DerivativeOfInternalEnergyToPressure;
                    }
                    break;
                case 14:
                    entryName = "    GAS_DU_DT(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.InternalEnergy;
                        derivType = PropertyType.Temperature;
                    }
                    else
                    {
                        propType = PropertyType.DerivativeOfInternalEnergyToTemperature;
                    }
                    break;
                case 15:
                    entryName = "    OIL_DU_DT(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.InternalEnergy;
                        derivType = PropertyType.Temperature;
                    }
                    else
                    {
                        propType = PropertyType.DerivativeOfInternalEnergyToTemperature;
                    }
                    break;
                case 16:
                    entryName = "    GAS_OIL_IF_TENSION(";
                    // Surface tension is read from the liquid phase, or from the aqueous phase in
                    // the water table.
                    propType = PropertyType.SurfaceTension;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    break;
                case 17:
                    entryName = "    GAS_DH_DT(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    // In numerical mode the slope of enthalpy against temperature replaces Cp.
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.Enthalpy;
                        derivType = PropertyType.Temperature;
                    }
                    else
                    {
                        propType = PropertyType.Cp;
                    }
                    break;
                case 18:
                    entryName = "    OIL_DH_DT(";
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    if (this.useNumericalDerivatives)
                    {
                        propType = PropertyType.Enthalpy;
                        derivType = PropertyType.Temperature;
                    }
                    else
                    {
                        propType = PropertyType.Cp;
                    }
                    break;
                case 19:
                    entryName = "    GAS_MW(";
                    propType = PropertyType.MolecularWeight;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    break;
                case 20:
                    entryName = "    OIL_MW(";
                    propType = PropertyType.MolecularWeight;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    break;
                case 21:
                    entryName = "    GAS_THCOND(";
                    propType = PropertyType.Conductivity;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Vapour;
                    }
                    break;
                case 22:
                    entryName = "    OIL_THCOND(";
                    propType = PropertyType.Conductivity;
                    if (!isWaterTable)
                    {
                        phsType = PhaseType.Liquid;
                    }
                    else
                    {
                        phsType = PhaseType.Aqueous;
                    }
                    break;

                default:
                    {
                        entryName = "    unknown";
                        propType = PropertyType.Unknown;
                        phsType = PhaseType.UnknownPhase;
                        break;
                    }
            }
        }

        /// <summary>
        /// Estimates the derivative of typeOfyProperty with respect to typeOfxProperty for one
        /// phase at grid point (xIndex, yIndex), using stored streams only. Temperature as the axis
        /// moves along Y and Pressure along X, so the table is read as pressure on X and
        /// temperature on Y. Interior points use the neighbours on both sides, and edge points use
        /// the point and its one neighbour. Indices outside the grid leave all outputs FEMPTY.
        /// </summary>
        public void GetNumericalDerivative(PropertyType typeOfyProperty, PropertyType typeOfxProperty, PhaseType typeOfPhase, ref double theValue, int xIndex, ref double xValue, int yIndex, ref double yValue)
        {
            theValue = RealValue.FEMPTY;
            xValue = RealValue.FEMPTY;
            yValue = RealValue.FEMPTY;

            IPhase pPhase = null;
            IFlowStream pStream = null;
            if (this.lclInitialised == true)
            {
                if ((xIndex >= this.lclxData.Length()) || (xIndex < 0)
                     || (yIndex >= this.lclyData.Length()) || (yIndex < 0))
                {
                    return;
                }
                // The map entry goes straight to Item, so the grid point is expected to hold a
                // stream.
                int lclStreamIndex = this.lclxy2item[xIndex, yIndex];
                pStream = this.lclFlowStreams.Item(lclStreamIndex);
                if (pStream != null)
                {
                    pPhase = pStream.GetPhaseByType(typeOfPhase);

                    if ((pPhase == null)
                        || (pPhase.MolarFraction.Value == 0.0))
                    {
                        theValue = 0;
                    }
                    else
                    {
                        int idxLo = 0;
                        int idxHi = 0;

                        // With yIndex interior, e.g. 3 on a six-value axis, the slope runs from Y
                        // index 2 to 4. At 0 it runs from 0 to 1, and at 5 from 4 to 5. This needs
                        // at least two Y values.
                        if (typeOfxProperty == PropertyType.Temperature)
                        {
                            if (yIndex == 0)
                            {
                                idxLo = this.lclxy2item[xIndex, 0];
                                idxHi = this.lclxy2item[xIndex, 1];
                            }
                            else if (yIndex == (this.lclyData.Length() - 1))
                            {
                                idxLo = this.lclxy2item[xIndex, yIndex - 1];
                                idxHi = this.lclxy2item[xIndex, yIndex];
                            }
                            else
                            {
                                idxLo = this.lclxy2item[xIndex, yIndex - 1];
                                idxHi = this.lclxy2item[xIndex, yIndex + 1];
                            }
                        }
                        // Along X with the same rules. An axis type other than Temperature or
                        // Pressure leaves both stream positions at 0.
                        if (typeOfxProperty == PropertyType.Pressure)
                        {
                            if (xIndex == 0)
                            {
                                idxLo = this.lclxy2item[0, yIndex];
                                idxHi = this.lclxy2item[1, yIndex];
                            }
                            else if (xIndex == (this.lclxData.Length() - 1))
                            {
                                idxLo = this.lclxy2item[xIndex - 1, yIndex];
                                idxHi = this.lclxy2item[xIndex, yIndex];
                            }
                            else
                            {
                                idxLo = this.lclxy2item[xIndex - 1, yIndex];
                                idxHi = this.lclxy2item[xIndex + 1, yIndex];
                            }
                        }

                        IFlowStream streamLo = this.lclFlowStreams.Item(idxLo);
                        IFlowStream streamHi = this.lclFlowStreams.Item(idxHi);
                        // A neighbour is replaced by the centre point when it lacks the phase, has
                        // it at zero fraction, or is entirely that phase while the centre is not;
                        // the slope then becomes one-sided. If both neighbours are replaced, the
                        // axis values match and the result is 0.
                        if ((streamLo.GetPhaseByType(typeOfPhase) == null)
                            || (streamLo.GetPhaseByType(typeOfPhase).MolarFraction.Value == 0.0)
                            || ((pPhase.MolarFraction.Value < 1.0)
                                && (streamLo.GetPhaseByType(typeOfPhase).MolarFraction.Value == 1.0)))
                        {
                            streamLo = this.lclFlowStreams.Item(lclStreamIndex);
                        }
                        if ((streamHi.GetPhaseByType(typeOfPhase) == null)
                            || (streamHi.GetPhaseByType(typeOfPhase).MolarFraction.Value == 0.0)
                            || ((pPhase.MolarFraction.Value < 1.0)
                                && (streamHi.GetPhaseByType(typeOfPhase).MolarFraction.Value == 1.0)))
                        {
                            streamHi = this.lclFlowStreams.Item(lclStreamIndex);
                        }

                        double propertyLo = streamLo.GetPhaseByType(typeOfPhase).GetProperty(typeOfyProperty);
                        double propertyHi = streamHi.GetPhaseByType(typeOfPhase).GetProperty(typeOfyProperty);
                        // Axis values are read from phase 0 of each stream, not from the phase
                        // whose property is differentiated.
                        double axisLo = streamLo.GetPhaseByID(0).GetProperty(typeOfxProperty);
                        double axisHi = streamHi.GetPhaseByID(0).GetProperty(typeOfxProperty);

                        if (axisHi != axisLo)
                        {
                            // Example: density 10 at 300 and 12 at 320 give 2 / 20 = 0.1 per unit
                            // of the axis.
                            theValue = (propertyHi - propertyLo) / (axisHi - axisLo);
                        }
                        else
                        {
                            theValue = 0;
                        }
                    }
                }
                xValue = this.lclxData[xIndex];
                yValue = this.lclyData[yIndex];

                return;
            }
            else
            {
                throw new System.InvalidOperationException("Interpolator must be initialised before continuing");
            }
        }

        /// <summary>
        /// Reads one property of one phase at grid point (xIndex, yIndex) straight from the stored
        /// stream and reports that point's X and Y values. The writers use it both for data and,
        /// ignoring theValue, for the axis values. A stream without the phase gives 0, and a null
        /// stream gives FEMPTY. Indices outside the grid log an error and set all three outputs to
        /// FEMPTY.
        /// </summary>
        public void PlotProperty(PropertyType typeOfyProperty, PhaseType typeOfPhase, ref double theValue, int xIndex, ref double xValue, int yIndex, ref double yValue)
        {
            IPhase pPhase = null;
            IFlowStream pStream = null;

            //
            //  Check that Interpolator has been initialised
            //
            if (this.lclInitialised == true)
            {
                //
                // get variables required for stream collection lookup
                //
                if ((xIndex < this.lclxData.Length()) && (xIndex >= 0)
                     && (yIndex < this.lclyData.Length()) && (yIndex >= 0))
                {
                    int lclStreamIndex = this.lclxy2item[xIndex, yIndex];
                    pStream = this.lclFlowStreams.Item(lclStreamIndex);
                    // Stays FEMPTY only when the stream is null.
                    theValue = RealValue.FEMPTY;
                    if (pStream != null)
                    {
                        pPhase = pStream.GetPhaseByType(typeOfPhase);
                        if (pPhase == null)
                        {
                            theValue = 0;
                        }
                        else
                        {
                            theValue = pPhase.GetProperty(typeOfyProperty);
                        }
                    }
                    xValue = this.lclxData[xIndex];
                    yValue = this.lclyData[yIndex];

                    return;
                }
            }
            else
            {
                throw new InvalidOperationException("Interpolator must be initialised before continuing");
            }
            if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Failed to plot the requested property value (X = " + xIndex.ToString() + ", Y = " + yIndex.ToString() + " )");
            theValue = RealValue.FEMPTY;
            xValue = RealValue.FEMPTY;
            yValue = RealValue.FEMPTY;

        }

        /// <summary>
        /// Reads back the files that WriteADMtable writes. PRESSURE and TEMPERATURE become the X
        /// and Y axes of a PT table, and each grid point gets a stream whose phases hold the
        /// entries. A water file exists only for three-phase tables and fills an aqueous phase.
        /// </summary>
        public void ReadADMtable(string fNameHydrocarbon, string fNameWater)
        {
            // The water file's existence alone switches the object to three phases and
            // VapourLiquidLiquid.
            int phaseCount = 2;
            if (System.IO.File.Exists(fNameWater))
            {
                phaseCount = 3;
                mCalculatedPhases = CalculatedPhasesEnum.VapourLiquidLiquid;
            }
            // tables[0] holds the hydrocarbon blocks, and tables[1] holds the water blocks or
            // null. The loop below reaches index 1 only with three phases.
            Dictionary<string, List<double>>[] tables = { this.readADMfile(fNameHydrocarbon), (phaseCount == 3) ? this.readADMfile(fNameWater) : null };
            // Both axes come from the hydrocarbon file. The water file's own PRESSURE and
            // TEMPERATURE blocks are not read.
            double[] xValue = tables[0]["PRESSURE("].ToArray(), yValue = tables[0]["TEMPERATURE("].ToArray();

            // The derivative entries are stored as the phases' own properties, so GetADMtableEntry
            // must name those and not the numerical derivatives.
            this.useNumericalDerivatives = false;
            // The read table has a fixed PT layout and no package, so setIPPP-based calls such as
            // ScreenData or extension would have to create one.
            this.lclFlashType = FlashType.PTFlash;
            this.lclxData = new IndependantVar(PropertyType.Pressure, xValue);
            this.lclyData = new IndependantVar(PropertyType.Temperature, yValue);
            this.lclFlowStreams = new StreamCollection();
            this.lclxy2item = new ConvertXY2Item(xValue.Length, yValue.Length);
            // The template has the layout that checkNumberOfPhases gives the stored streams.
            this.lclStreamTemplate = new FlowStream(phaseCount);
            this.lclStreamTemplate.GetPhaseByID(1).PhaseType = PhaseType.Vapour;
            this.lclStreamTemplate.GetPhaseByID(2).PhaseType = PhaseType.Liquid;
            if (phaseCount == 3) this.lclStreamTemplate.GetPhaseByID(3).PhaseType = PhaseType.Aqueous;

            for (int i = 0; i < xValue.Length; i++)
            {
                for (int j = 0; j < yValue.Length; j++)
                {
                    IFlowStream pStream = this.lclStreamTemplate.Clone() as IFlowStream;
                    // k runs from 0 to phaseCount inclusive, so phase 0 also gets the grid
                    // pressure and temperature.
                    for (int k = 0; k <= phaseCount; k++)
                    {
                        pStream.GetPhaseByID(k).Pressure.Value = xValue[i];
                        pStream.GetPhaseByID(k).Temperature.Value = yValue[j];
                    }
                    // The values run over Y within X, as written. Entries without a phase (the gas
                    // entries of the water table) are skipped.
                    for (int t = 0; t < phaseCount - 1; t++)
                    {
                        // The outer t is 0 for the hydrocarbon table and 1 for the water table.
                        // With two phases only t = 0 runs, and l walks all 23 entries of
                        // GetADMtableEntry.
                        for (int l = 0; l < 23; l++)
                        {
                            string tag;
                            PhaseType phsType;
                            PropertyType propType, derivType;
                            GetADMtableEntry(l, (t == 1), out tag, out phsType, out propType, out derivType);
                            // The value's position inside a block is i * Y length + j. For
                            // example, with 5 Y values the point (i 2, j 3) takes position 13.
                            IPhase pPhase = pStream.GetPhaseByType(phsType);
                            // Each entry's property type is the name of the phase value it fills.
                            if (pPhase != null) ((IRealValue)typeof(IPhase).GetProperty(propType.ToString()).GetValue(pPhase, null)).Value = tables[t][tag.Trim()][(i * yValue.Length) + j];
                        }
                    }
                    // Appended in the same X-outer, Y-inner order as GenerateTable, so the stream
                    // positions follow the file order.
                    this.lclFlowStreams.Add(pStream);
                    this.lclxy2item[i, j] = this.lclFlowStreams.Count - 1;
                }
            }
            // Set only after every point is stored. A missing block or a short one throws before
            // this line.
            this.lclInitialised = true;
        }

        /// <summary>
        /// Collects the numbers of an ADM file under the line that opens their block, e.g.
        /// "GAS_DENSITY(".
        /// </summary>
        private Dictionary<string, List<double>> readADMfile(string fName)
        {
            // en-GB parsing matches the format WriteADMtable writes, whatever the machine's
            // culture is.
            CultureInfo EnglishFormat = new CultureInfo("en-GB", false);
            Dictionary<string, List<double>> blocks = new Dictionary<string, List<double>>();
            List<double> values = null;
            double dataValue;
            foreach (string line in System.IO.File.ReadAllLines(fName))
            {
                // Any line that ends in "(" after trimming opens a block, header lines such as
                // "FLUID(" included. A repeated tag replaces the earlier block with a new list.
                if (line.Trim().EndsWith("("))
                {
                    values = new List<double>();
                    blocks[line.Trim()] = values;
                }
                else if (values != null)
                {
                    // Lines before the first block are ignored, and tokens that do not parse, such
                    // as ")", are skipped.
                    foreach (string item in line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (double.TryParse(item, NumberStyles.Float, EnglishFormat, out dataValue)) values.Add(dataValue);
                    }
                }
            }
            return blocks;
        }

        /// <summary>
        /// Writes the current table as text files in the TEMP folder. PRESSURE and TEMPERATURE
        /// blocks hold the axes, and then one block per GetADMtableEntry entry holds the values for
        /// every point, X outer and Y inner, four per line in en-GB "E" format. With
        /// VapourLiquidLiquid a second file is written for the water phase. Existing files of the
        /// same name are deleted first. It throws when the table is not ready.
        /// </summary>
        public void WriteADMtable(int TableIdentifier)
        {
            string fNameHydrocarbon, fNameWater;
            int i = 0, j = 0, k = 0, l;
            double dataValue = 0.0, xValue = 0.0, yValue = 0.0;

            //
            //  UK Locale will be used to write ADM numbers in D.***E+/-** format so that properties can be easily ported
            //  between geographic location i.e. with different number formatting conventions
            //
            CultureInfo EnglishFormat = new CultureInfo("en-GB", false);

            int phaseCount = 2;
            if (mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid)
            {
                phaseCount = 3;
            }
            FlowStream pStream = new FlowStream(phaseCount);
            Phase pPhase = new Phase();

            //
            //  Define File Stream
            //
            string tmpFolder = System.Environment.GetEnvironmentVariable("TEMP");
            // If TEMP is empty, no separator is added and the file names are relative to the
            // current folder.
            if (tmpFolder.Length > 0)
            {
                tmpFolder = tmpFolder + "\\";
            }
            // For example, TableIdentifier 42 gives PL000042.TAB and PL000042.TWB.
            fNameHydrocarbon = @tmpFolder + "PL" + TableIdentifier.ToString("000000") + ".TAB";
            fNameWater = @tmpFolder + "PL" + TableIdentifier.ToString("000000") + ".TWB";
            if (this.IsReady == true)
            {
                //
                //  Create the hydrocarbon fluid table
                //
                if (System.IO.File.Exists(fNameHydrocarbon))
                {
                    System.IO.File.Delete(fNameHydrocarbon);
                }
                StreamWriter TableOutput = System.IO.File.CreateText(fNameHydrocarbon);

                //
                //  Write the ADM table header
                //
                TableOutput.Write("FLUID(");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("  NAME(\"PVT Table Definition\")");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("  DESCRIPTION(\"IPPP Interpolator PVT TABLE\")");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Flush();


                //
                //  Write the ADM mole fractions
                //
                TableOutput.Write("  MOLE_FRACTIONS(");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("    COMPONENT(");
                TableOutput.Write(TableOutput.NewLine);
                // Fixed text; it does not describe the stream's actual composition.
                TableOutput.Write("      NAME(\"METHANE\"), FRACTION(1.000  ))");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("      )");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Flush();


                //
                //  Write the ADM entry header
                //  X = Prressure (Property 1)
                //  Y = Temperature (Property 2)
                //
                TableOutput.Write("  PROPERTY_ENTRY(");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("    NAME(\"MFLASH ENTRIES\")");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("    DESCRIPTION(\"" + fNameHydrocarbon + "\")");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("    TABLE_ORDER(\"TP\")");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Flush();


                // X = Pressure  Y = Temperature
                k = 1;

                //
                //  Write the X-Values (Pressures)
                //
                TableOutput.Write("    PRESSURE(");
                TableOutput.Write(TableOutput.NewLine);
                // k counts the values on the current line. It starts at 1, and a line break
                // follows every fourth value, so 10 values print as lines of 4, 4 and 2.
                for (i = 0; i < this.Xlength; i++)
                {
                    //
                    //  Write leading spaces
                    //
                    TableOutput.Write("      ");

                    // Only the xValue output is written. The property and phase arguments have no
                    // part in the axis value.
                    this.PlotProperty(PropertyType.Pressure, PhaseType.Vapour, ref dataValue, i, ref xValue, 0, ref yValue);
                    // The .NET "E" format gives six decimals and a three-digit exponent, e.g.
                    // 1.234560E+005.
                    TableOutput.Write(xValue.ToString("E", EnglishFormat));

                    if (k == 4)
                    {
                        TableOutput.Write(TableOutput.NewLine);
                        // resets matrix with 4 element again
                        k = 0;
                    }
                    k++;
                }
                //
                //  Close continuation
                //
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("    )");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write(TableOutput.NewLine);
                //
                //  Extra line in extreme cases may get a string coagulation on buffer
                //
                TableOutput.Flush();

                //
                //  Write the Y-Values (Temperatures)
                //
                k = 1;
                TableOutput.Write("TEMPERATURE(");
                TableOutput.Write(TableOutput.NewLine);
                for (j = 0; j < this.Ylength; j++)
                {
                    //
                    //  Write leading spaces
                    //
                    TableOutput.Write("      ");

                    this.PlotProperty(PropertyType.Temperature, PhaseType.Vapour, ref dataValue, 0, ref xValue, j, ref yValue);
                    TableOutput.Write(yValue.ToString("E", EnglishFormat));

                    if (k == 4)
                    {
                        TableOutput.Write(TableOutput.NewLine);
                        // resets matrix with 4 element again
                        k = 0;
                    }
                    k++;
                }

                //
                //  Close continuation
                //
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("    )");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write(TableOutput.NewLine);
                //
                //  Extra line in extreme cases may get a string coagulation on buffer
                //
                TableOutput.Flush();

                // crpDamper stays 1.0 in this method, so the multiplication below leaves every
                // value as it is.
                double crpDamper = 1.0;
                for (l = 0; l < 23; l++)
                {
                    bool calcDerivative = false;
                    string tag;
                    PhaseType phsType;
                    PropertyType propType, derivType = PropertyType.Unknown;
                    // The hydrocarbon table uses isWaterTable false, so gas entries point at the
                    // vapour phase.
                    GetADMtableEntry(l, false, out tag, out phsType, out propType, out derivType);

                    if (derivType != PropertyType.Unknown)
                    {
                        calcDerivative = true;
                    }
                    k = 1;
                    //
                    //  Write Entry Tag
                    //
                    TableOutput.Write(tag);
                    TableOutput.Write(TableOutput.NewLine);

                    //
                    //  Write the ADM data
                    //
                    for (i = 0; i < this.Xlength; i++)
                    {
                        for (j = 0; j < this.Ylength; j++)
                        {
                            //
                            //  Write leading spaces
                            //
                            TableOutput.Write("      ");
                            // Plain entries are read from the phase, while numerical ones come
                            // from GetNumericalDerivative with the base property and axis named by
                            // the entry.
                            if (!calcDerivative)
                            {
                                PlotProperty(propType, phsType, ref dataValue, i, ref xValue, j, ref yValue);
                            }
                            else
                            {
                                GetNumericalDerivative(propType, derivType, phsType, ref dataValue, i, ref xValue, j, ref yValue);
                            }
                            // Missing values are written as 0, so each block has one number per
                            // grid point.
                            if (dataValue == RealValue.FEMPTY) dataValue = 0;
                            dataValue *= crpDamper;
                            TableOutput.Write(dataValue.ToString("E", EnglishFormat));

                            if (k == 4)
                            {
                                TableOutput.Write(TableOutput.NewLine);
                                // resets matrix with 4 element again
                                k = 0;
                            }
                            k++;
                        }

                    }
                    //
                    //  Close continuation
                    //
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("    )");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write(TableOutput.NewLine);
                    //
                    //  Extra line in extreme cases may get a string coagulation on buffer
                    //
                    TableOutput.Flush();
                }

                //
                //  Write the ADM closing statement
                //
                TableOutput.Write("    )");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("  )");
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write(")");
                TableOutput.Write(TableOutput.NewLine);
                //
                //  Close the ADM table
                //
                TableOutput.Close();
                // The water file repeats the same layout with a WATER component and the
                // water-table entries.
                if (mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid)
                {
                    //
                    //  Create the water fluid table
                    //
                    if (System.IO.File.Exists(fNameWater))
                    {
                        System.IO.File.Delete(fNameWater);
                    }
                    TableOutput = System.IO.File.CreateText(fNameWater);

                    //
                    //  Write the ADM table header
                    //
                    TableOutput.Write("FLUID(");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("  NAME(\"water PVT Table Definition\")");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("  DESCRIPTION(\"IPPP Interpolator PVT TABLE\")");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Flush();


                    //
                    //  Write the ADM mole fractions
                    //
                    TableOutput.Write("  MOLE_FRACTIONS(");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("    COMPONENT(");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("      NAME(\"WATER\"), FRACTION(1.000  ))");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("      )");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Flush();


                    //
                    //  Write the ADM entry header
                    //  X = Prressure (Property 1)
                    //  Y = Temperature (Property 2)
                    //
                    TableOutput.Write("  PROPERTY_ENTRY(");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("    NAME(\"MFLASH ENTRIES\")");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("    DESCRIPTION(\"" + fNameWater + "\")");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("    TABLE_ORDER(\"TP\")");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Flush();


                    k = 1;
                    //
                    //  Write the X-Values (Pressures)
                    //
                    TableOutput.Write("    PRESSURE(");
                    TableOutput.Write(TableOutput.NewLine);
                    for (i = 0; i < this.Xlength; i++)
                    {
                        //
                        //  Write leading spaces
                        //
                        TableOutput.Write("      ");

                        this.PlotProperty(PropertyType.Pressure, PhaseType.Vapour, ref dataValue, i, ref xValue, 0, ref yValue);
                        TableOutput.Write(xValue.ToString("E", EnglishFormat));

                        if (k == 4)
                        {
                            TableOutput.Write(TableOutput.NewLine);
                            // resets matrix with 4 element again
                            k = 0;
                        }
                        k++;
                    }
                    //
                    //  Close continuation
                    //
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("    )");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write(TableOutput.NewLine);
                    //
                    //  Extra line in extreme cases may get a string coagulation on buffer
                    //
                    TableOutput.Flush();

                    //
                    //  Write the Y-Values (Temperatures)
                    //
                    k = 1;
                    TableOutput.Write("TEMPERATURE(");
                    TableOutput.Write(TableOutput.NewLine);
                    for (j = 0; j < this.Ylength; j++)
                    {
                        //
                        //  Write leading spaces
                        //
                        TableOutput.Write("      ");

                        this.PlotProperty(PropertyType.Temperature, PhaseType.Vapour, ref dataValue, 0, ref xValue, j, ref yValue);
                        TableOutput.Write(yValue.ToString("E", EnglishFormat));

                        if (k == 4)
                        {
                            TableOutput.Write(TableOutput.NewLine);
                            // resets matrix with 4 element again
                            k = 0;
                        }
                        k++;
                    }

                    //
                    //  Close continuation
                    //
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("    )");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write(TableOutput.NewLine);
                    //
                    //  Extra line in extreme cases may get a string coagulation on buffer
                    //
                    TableOutput.Flush();

                    for (l = 0; l < 23; l++)
                    {
                        bool calcDerivative = false;

                        string tag;
                        PhaseType phsType;
                        PropertyType propType = PropertyType.Unknown, derivType = PropertyType.Unknown;
                        GetADMtableEntry(l, true, out tag, out phsType, out propType, out derivType);

                        if (derivType != PropertyType.Unknown)
                        {
                            calcDerivative = true;
                        }
                        k = 1;
                        //
                        //  Write Entry Tag
                        //
                        TableOutput.Write(tag);
                        TableOutput.Write(TableOutput.NewLine);

                        //
                        //  Write the ADM data
                        //
                        for (i = 0; i < this.Xlength; i++)
                        {
                            for (j = 0; j < this.Ylength; j++)
                            {
                                //
                                //  Write leading spaces
                                //
                                TableOutput.Write("      ");
                                // Entries that have no phase in the water table, such as the gas
                                // ones, are written as zeros.
                                if (phsType != PhaseType.UnknownPhase)
                                {
                                    if (!calcDerivative)
                                    {
                                        PlotProperty(propType, phsType, ref dataValue, i, ref xValue, j, ref yValue);
                                    }
                                    else
                                    {
                                        GetNumericalDerivative(propType, derivType, phsType, ref dataValue, i, ref xValue, j, ref yValue);
                                    }
                                }
                                else
                                {
                                    dataValue = 0;
                                }

                                dataValue *= crpDamper;
                                TableOutput.Write(dataValue.ToString("E", EnglishFormat));

                                if (k == 4)
                                {
                                    TableOutput.Write(TableOutput.NewLine);
                                    // resets matrix with 4 element again
                                    k = 0;
                                }
                                k++;
                            }

                        }
                        //
                        //  Close continuation
                        //
                        TableOutput.Write(TableOutput.NewLine);
                        TableOutput.Write("    )");
                        TableOutput.Write(TableOutput.NewLine);
                        TableOutput.Write(TableOutput.NewLine);
                        //
                        //  Extra line in extreme cases may get a string coagulation on buffer
                        //
                        TableOutput.Flush();
                    }

                    //
                    //  Write the ADM closing statement
                    //
                    TableOutput.Write("    )");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write("  )");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Write(")");
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Close();
                }
            }
            else
            {
                throw new InvalidOperationException("Failed to open ADM property table - " + fNameWater.ToString());
            }
        }

        /// <summary>
        /// Writes the table as PL&lt;id&gt;.CSV in TEMP: a header naming the package and the axis
        /// types, then one block per property with a row of Y values and one row per X value. It
        /// lists 21 properties, or 32 with the water rows for VapourLiquidLiquid, reading each
        /// phase property directly, derivatives included. Numbers use the current culture, unlike
        /// the ADM writer.
        /// </summary>
        public void WriteCSVtable(int TableIdentifier)
        {
            string fName;
            int i = 0, j = 0, j1 = 0, k = 0;
            double dataValue = 0.0, xValue = 0.0, yValue = 0.0;

            int phaseCount = 2;
            int total = 21;
            if (mCalculatedPhases == CalculatedPhasesEnum.VapourLiquidLiquid)
            {
                phaseCount = 3;
                total = 32;
            }
            FlowStream pStream = new FlowStream(phaseCount);
            Phase pPhase = new Phase();

            //
            //  Define File Stream
            //
            string tmpFolder = System.Environment.GetEnvironmentVariable("TEMP");
            if (tmpFolder.Length > 0)
            {
                tmpFolder = tmpFolder + "\\";
            }
            fName = @tmpFolder + "PL" + TableIdentifier.ToString("000000") + ".CSV";
            if (this.IsReady == true)
            {

                //
                //  Create the CSV property table
                //
                if (System.IO.File.Exists(fName))
                {
                    System.IO.File.Delete(fName);
                }
                StreamWriter TableOutput = System.IO.File.CreateText(fName);

                //
                // Write up the property package components
                //
                TableOutput.Write("Property Package,");
                // The package object's ToString supplies the first header value, so a package must
                // be set.
                TableOutput.Write(this.pIPPP.ToString());
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("X property,");
                TableOutput.Write(this.XdataType.ToString());
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write("Y property,");
                TableOutput.Write(this.YdataType.ToString());
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Write(TableOutput.NewLine);
                TableOutput.Flush();


                //
                //  Write the CSV lines
                //
                double crpDamper = 1.0;
                // i picks the property: 0 to 9 are gas rows, 10 to 20 oil rows plus the gas-oil
                // tension, and 21 to 31 water rows.
                for (i = 0; i < total; i++)
                {
                    string tag;
                    PhaseType phsType;
                    PropertyType propType;

                    if (i == 0)
                    {
                        tag = "GAS_MOLE_FRACTION";
                        propType = PropertyType.MolarFraction;
                        phsType = PhaseType.Vapour;
                    }
                    else if (i == 1)
                    {
                        tag = "GAS_DENSITY";
                        propType = PropertyType.Density;
                        phsType = PhaseType.Vapour;
                    }
                    else if (i == 2)
                    {
                        tag = "GAS_VISCOSITY";
                        propType = PropertyType.Viscosity;
                        phsType = PhaseType.Vapour;
                    }
                    else if (i == 3)
                    {
                        tag = "GAS_INT_ENERGY";
                        propType = PropertyType.InternalEnergy;
                        phsType = PhaseType.Vapour;
                    }
                    else if (i == 4)
                    {
                        tag = "GAS_DR_DP";
                        propType = PropertyType.DerivativeOfDensityToPressure;
                        phsType = PhaseType.Vapour;
                    }
                    else if (i == 5)
                    {
                        tag = "GAS_DR_DT";
                        propType = PropertyType.DerivativeOfDensityToTemperature;
                        phsType = PhaseType.Vapour;
                    }
                    else if (i == 6)
                    {
                        tag = "GAS_DU_DP";
                        propType = PropertyType.DerivativeOfInternalEnergyToPressure;
                        phsType = PhaseType.Vapour;
                    }
                    else if (i == 7)
                    {
                        tag = "GAS_DU_DT";
                        propType = PropertyType.DerivativeOfInternalEnergyToTemperature;
                        phsType = PhaseType.Vapour;
                    }
                    else if (i == 8)
                    {
                        tag = "GAS_DH_DT";
                        propType = PropertyType.Cp;
                        phsType = PhaseType.Vapour;
                        crpDamper = 1.0;
                    }
                    else if (i == 9)
                    {
                        tag = "GAS_MW";
                        propType = PropertyType.MolecularWeight;
                        phsType = PhaseType.Vapour;
                    }
                    else if (i == 10)
                    {
                        tag = "OIL_MOLE_FRACTION";
                        propType = PropertyType.MolarFraction;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 11)
                    {
                        tag = "OIL_DENSITY";
                        propType = PropertyType.Density;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 12)
                    {
                        tag = "OIL_VISCOSITY";
                        propType = PropertyType.Viscosity;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 13)
                    {
                        tag = "OIL_INT_ENERGY";
                        propType = PropertyType.InternalEnergy;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 14)
                    {
                        tag = "OIL_DR_DP";
                        propType = PropertyType.DerivativeOfDensityToPressure;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 15)
                    {
                        tag = "OIL_DR_DT";
                        propType = PropertyType.DerivativeOfDensityToTemperature;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 16)
                    {
                        tag = "OIL_DU_DP";
                        propType = PropertyType.DerivativeOfInternalEnergyToPressure;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 17)
                    {
                        tag = "OIL_DU_DT";
                        propType = PropertyType.DerivativeOfInternalEnergyToTemperature;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 18)
                    {
                        tag = "OIL_DH_DT";
                        propType = PropertyType.Cp;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 19)
                    {
                        tag = "OIL_MW";
                        propType = PropertyType.MolecularWeight;
                        phsType = PhaseType.Liquid;
                    }
                    else if (i == 20)
                    {
                        tag = "GAS_OIL_IF_TENSION";
                        propType = PropertyType.SurfaceTension;
                        phsType = PhaseType.Liquid;
                        crpDamper = 1.0;
                    }
                    else if (i == 21)
                    {
                        tag = "WATER_MOLE_FRACTION";
                        propType = PropertyType.MolarFraction;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 22)
                    {
                        tag = "WATER_DENSITY";
                        propType = PropertyType.Density;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 23)
                    {
                        tag = "WATER_VISCOSITY";
                        propType = PropertyType.Viscosity;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 24)
                    {
                        tag = "WATER_INT_ENERGY";
                        propType = PropertyType.InternalEnergy;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 25)
                    {
                        tag = "WATER_DR_DP";
                        propType = PropertyType.DerivativeOfDensityToPressure;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 26)
                    {
                        tag = "WATER_DR_DT";
                        propType = PropertyType.DerivativeOfDensityToTemperature;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 27)
                    {
                        tag = "WATER_DU_DP";
                        propType = PropertyType.DerivativeOfInternalEnergyToPressure;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 28)
                    {
                        tag = "WATER_DU_DT";
                        propType = PropertyType.DerivativeOfInternalEnergyToTemperature;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 29)
                    {
                        tag = "WATER_DH_DT";
                        propType = PropertyType.Cp;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 30)
                    {
                        tag = "WATER_MW";
                        propType = PropertyType.MolecularWeight;
                        phsType = PhaseType.Aqueous;
                    }
                    else if (i == 31)
                    {
                        tag = "GAS_WATER_IF_TENSION";
                        propType = PropertyType.SurfaceTension;
                        phsType = PhaseType.Aqueous;
                        crpDamper = 1.0;
                    }
                    else
                    {
                        tag = "unknown";
                        propType = PropertyType.Unknown;
                        phsType = PhaseType.UnknownPhase;
                    }
                    //
                    //  Write Entry Tag
                    //
                    TableOutput.Write(tag);
                    TableOutput.Write(TableOutput.NewLine);
                    //  Write the Matrix Header
                    k = 0;

                    //
                    //  Write the Y-Values Comparisons
                    //
                    TableOutput.Write("X versus Y,");
                    // k is 0 here, so the header row takes its Y values from the first X row.
                    for (j = 0; j < this.Ylength; j++)
                    {
                        this.PlotProperty(propType, phsType, ref dataValue, k, ref xValue, j, ref yValue);
                        // ToString without a culture uses the current culture's number format.
                        TableOutput.Write(yValue.ToString("E"));
                        TableOutput.Write(", ");
                    }
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Flush();

                    //
                    //  Write the CSV data
                    //
                    for (k = 0; k < this.Xlength; k++)
                    {
                        for (j1 = 0; j1 < this.Ylength; j1++)
                        {
                            this.PlotProperty(propType, phsType, ref dataValue, k, ref xValue, j1, ref yValue);
                            if (dataValue == RealValue.FEMPTY) dataValue = 0;
                            dataValue *= crpDamper;


                            //
                            //  Write out the Data
                            //
                            if (j1 == 0)
                            {
                                // The first value of each row is that row's X value.
                                TableOutput.Write(xValue.ToString("E"));
                                TableOutput.Write(", ");
                            }
                            TableOutput.Write(dataValue.ToString("E"));
                            // j1 is always below Ylength inside the loop, so every value, the last
                            // included, is followed by a comma.
                            if (j1 < this.Ylength)
                            {
                                TableOutput.Write(", ");
                            }
                        }
                        TableOutput.Write(TableOutput.NewLine);
                        TableOutput.Flush();
                    }
                    TableOutput.Write(TableOutput.NewLine);
                    TableOutput.Flush();
                }


                //
                //  Close the CSV property table
                //
                TableOutput.Close();
                return;
            }
            else
            {
                throw new InvalidOperationException("Failed to open CSV property table - " + fName.ToString());
            }
        }

        /// <summary>
        /// Fills absent vapour and liquid phases across the grid with copies from neighbouring
        /// points, so that after both calls every point has a positive density for both phases.
        /// Either call throws when the phase has no positive density where fillPhase needs one.
        /// </summary>
        public void ModifySinglePhase()
        {
            fillPhase(PhaseType.Vapour);
            fillPhase(PhaseType.Liquid);
        }

        /// <summary>
        /// Two passes over the grid for one phase type. Along each X row it first gives Y index 0 a
        /// copy of the first point with positive density, then copies forward into each point whose
        /// density is not positive; rows without any such point wait for the second pass. The
        /// second pass does the same down each Y column over X. Row densities [0, 0, 5, 6, 0]
        /// become [5, 5, 5, 6, 6].
        /// </summary>
        private void fillPhase(PhaseType phaseType)
        {
            int numX = this.Xlength;
            int numY = this.Ylength;
            int i, j;
            bool found;
            bool found2Phases = false;

            //first fill density columns
            for (i = 0; i < numX; i++)
            {
                found = false;
                // GetPhaseByType is used without a null check, so each stream needs a phase of
                // this type. The default branch of checkNumberOfPhases gives every stream vapour
                // and liquid.
                if (lclFlowStreams.Item(lclxy2item[i, 0]).GetPhaseByType(phaseType).Density.Value > 0.0)
                {
                    found = true;
                    found2Phases = true;
                }
                else
                {
                    for (j = 0; j < numY; j++)
                    {
                        if (lclFlowStreams.Item(lclxy2item[i, j]).GetPhaseByType(phaseType).Density.Value > 0.0)
                        {
                            copyPhaseProperties(lclFlowStreams.Item(lclxy2item[i, j]).GetPhaseByType(phaseType), lclFlowStreams.Item(lclxy2item[i, 0]).GetPhaseByType(phaseType));
                            found = true;
                            found2Phases = true;
                            break;
                        }
                    }
                }

                if (found)
                {
                    for (j = 1; j < numY; j++)
                    {
                        if (lclFlowStreams.Item(lclxy2item[i, j]).GetPhaseByType(phaseType).Density.Value <= 0.0)
                        {
                            copyPhaseProperties(lclFlowStreams.Item(lclxy2item[i, j - 1]).GetPhaseByType(phaseType), lclFlowStreams.Item(lclxy2item[i, j]).GetPhaseByType(phaseType));
                        }
                    }
                }
            }
            // No row had the phase at any point, so there is nothing to copy from.
            if (!found2Phases)
            {
                throw new Exception("Error setting up property table: no two phase points found.");
            }
            // then fill not entered density phase columns
            for (j = 0; j < numY; j++)
            {
                found = false;
                if (lclFlowStreams.Item(lclxy2item[0, j]).GetPhaseByType(phaseType).Density.Value > 0.0)
                {
                    found = true;
                }
                else
                {
                    for (i = 0; i < numX; i++)
                    {
                        if (lclFlowStreams.Item(lclxy2item[i, j]).GetPhaseByType(phaseType).Density.Value > 0.0)
                        {
                            copyPhaseProperties(lclFlowStreams.Item(lclxy2item[i, j]).GetPhaseByType(phaseType), lclFlowStreams.Item(lclxy2item[0, j]).GetPhaseByType(phaseType));
                            found = true;
                            break;
                        }
                    }
                }
                if (found)
                {
                    for (i = 1; i < numX; i++)
                    {
                        if (lclFlowStreams.Item(lclxy2item[i, j]).GetPhaseByType(phaseType).Density.Value <= 0.0)
                        {
                            copyPhaseProperties(lclFlowStreams.Item(lclxy2item[i - 1, j]).GetPhaseByType(phaseType), lclFlowStreams.Item(lclxy2item[i, j]).GetPhaseByType(phaseType));
                        }
                    }
                }
                else
                {
                    throw new Exception("Error setting up property table.");
                }
            }
        }

        /// <summary>
        /// Copies the values of one phase into another of the same type. The sink keeps a zero
        /// molar and mass fraction and a molecular weight of 0.01, so fraction tests such as the
        /// one in GetNumericalDerivative still treat it as absent. Pressure, temperature, enthalpy,
        /// entropy, conductivity and critical pressure are not copied.
        /// </summary>
        private void copyPhaseProperties(IPhase source, IPhase sink)
        {
            if (source.PhaseType != sink.PhaseType)
            {
                throw new System.ArgumentException("Phase type of source and sink do not match.");
            }
            sink.MolecularWeight = new RealValue(0.01);
            sink.MolarFraction = new RealValue(0.0);
            sink.MassFraction = new RealValue(0.0);
            sink.Density = new RealValue(source.Density);
            sink.Viscosity = new RealValue(source.Viscosity);
            sink.InternalEnergy = new RealValue(source.InternalEnergy);
            sink.Cp = new RealValue(source.Cp);
            sink.Cv = new RealValue(source.Cv);
            sink.DerivativeOfDensityToPressure = new RealValue(source.DerivativeOfDensityToPressure);
            sink.DerivativeOfDensityToTemperature = new RealValue(source.DerivativeOfDensityToTemperature);
            sink.DerivativeOfInternalEnergyToPressure = new RealValue(source.DerivativeOfInternalEnergyToPressure);
            sink.DerivativeOfInternalEnergyToTemperature = new RealValue(source.DerivativeOfInternalEnergyToTemperature);
            sink.SurfaceTension = new RealValue(source.SurfaceTension);
        }

        /// <summary>
        /// Checks and refines a PT table against fresh flashes of the template. It first adds a Y
        /// row at each X's bubble and dew point when that point lies well inside a cell. It then
        /// compares interpolated and flashed vapour density at grid points, throwing on a gap above
        /// 5%, at X midpoints, adding a column and rechecking, and at Y midpoints, adding a row.
        /// Other flash types only log an error.
        /// </summary>
        public void ScreenData()
        {
            double percentage = 0.05; // five percent

            IPhase pVapour = new Phase();
            double[] dewPoints;
            double[] bubblePoints;
            double interpolatedDensity;
            double xValue;
            double yValue;
            double flashedDensity;
            int xCount, yCount;
            int idxX;

            //
            // Screen saturation properties stored in table properties against
            // actual saturation properties and increase the size of the table to
            // incorporate saturation properties
            //
            if (this.lclFlashType != FlashType.PTFlash)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Failed to screen the property tables - Please specify a PT Flash");
                return;
            }

            //
            // Calculate the saturation line for the template stream
            //
            try
            {
                this.setIPPP();
                // The template is flashed at the first grid point before the saturation calls,
                // which both use the template.
                this.pIPPP.FlashStream(this.lclStreamTemplate, FlashType.PTFlash, this.lclxData[0], this.lclyData[0]);
            }
            catch (Exception E)
            {
                throw E;
            }
            xCount = this.lclxData.Length();
            yCount = this.lclyData.Length();

            bubblePoints = new double[xCount];
            // Both arrays have one entry per X value.
            dewPoints = new double[xCount];
            //
            // Create the Bubble point list
            //
            for (int i = 0; i < xCount; i++)
            {
                // Bubble temperature at this X's pressure; Find then reports where it falls on the
                // Y axis.
                bubblePoints[i] = this.pIPPP.CalculateBubblePoint(this.lclStreamTemplate, this.lclxData[i]);
                int j = this.lclyData.Find(bubblePoints[i]);
                // Only -1 can add a row, and only if the point is 5% clear of both brackets: for a
                // bracket 300..350, values between 315 and 332.5. A result of 0 lets the loop go
                // on, another non-negative index logs and ends the screening, and -2 or -3 change
                // nothing.
                if ((j >= -3) && (j <= -1))
                {
                    //  add bubble point to table if it is in the range; a negative value means no bubble point was found
                    if ((j == -1) && (bubblePoints[i] >= 0) && ((this.lclyData[this.lclyData.LoBracket] * 1.05) < bubblePoints[i]) && (bubblePoints[i] < (this.lclyData[this.lclyData.HiBracket] * 0.95)))
                        this.ExtendYdata(bubblePoints[i]);
                }
                else if (j != 0)
                {
                    if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Failed to screen the property tables");
                    return;
                }

                //
                // Create the Dewpoint list
                //
                dewPoints[i] = this.pIPPP.CalculateDewPoint(this.lclStreamTemplate, this.lclxData[i]);
                // The dew point follows the same rules, and ExtendYdata flashes a full row for
                // each point it adds.
                j = this.lclyData.Find(dewPoints[i]);
                if ((j >= -3) && (j <= -1))
                {
                    //  add dew point to table if it is in the range; a negative value means no dew point was found
                    if ((j == -1) && (dewPoints[i] >= 0) && ((this.lclyData[this.lclyData.LoBracket] * 1.05) < dewPoints[i]) && (dewPoints[i] < (this.lclyData[this.lclyData.HiBracket] * 0.95)))
                        this.ExtendYdata(dewPoints[i]);
                }
                else if (j != 0)
                {
                    if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Failed to screen the property tables");
                    return;
                }
            }
            // The counts exclude the last index because the midpoint passes read index + 1.
            xCount = this.lclxData.Length() - 1;
            yCount = this.lclyData.Length() - 1;
            //
            // Check the table against flashed values at the grid points
            //
            for (int i = 0; i < xCount; i++)
            {
                xValue = this.lclxData[i];
                // idxX is not used again. The call matters because it sets the X brackets that
                // DoInterpolation reads, and Find on yValue does the same for Y.
                idxX = this.lclxData.Find(xValue);
                for (int j = 0; j < yCount; j++)
                {
                    yValue = this.lclyData[j];
                    int idxY = this.lclyData.Find(yValue);
                    // Compares the table's value at a grid point with a fresh flash at the same
                    // point.
                    interpolatedDensity = DoInterpolation(PropertyType.Density, PhaseType.Vapour, xValue, i, yValue, j);

                    // check whether the interpolated and flashed densities agree
                    if (interpolatedDensity != RealValue.FEMPTY)
                    {
                        this.pIPPP.FlashStream(this.lclStreamTemplate, this.lclFlashType, xValue, yValue);
                        pVapour = this.lclStreamTemplate.GetPhaseByType(PhaseType.Vapour);
                        // An all-liquid flash still has a vapour slot, a copy of the liquid with a
                        // zero fraction, so only a vapour that is present is compared.
                        if ((pVapour != null) && (pVapour.MolarFraction.Value > 0.0))
                        {
                            flashedDensity = pVapour.GetProperty(PropertyType.Density);
                            // Example: flashed density 50 allows 47.5 to 52.5, and anything
                            // outside that range throws.
                            if (((flashedDensity * (1 + percentage)) < interpolatedDensity) || (interpolatedDensity < (flashedDensity * (1 - percentage))))
                            {
                                throw new Exception("Property table not self consistent");
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < xCount; i++)
            {
                // Midpoint between X values i and i+1, e.g. 10 and 20 give 15.
                xValue = this.lclxData[i] + ((this.lclxData[i + 1] - this.lclxData[i]) / 2.0);
                idxX = this.lclxData.Find(xValue);
                for (int j = 0; j < yCount; j++)
                {
                    yValue = this.lclyData[j];
                    int idxY = this.lclyData.Find(yValue);
                    interpolatedDensity = DoInterpolation(PropertyType.Density, PhaseType.Vapour, xValue, i, yValue, j);

                    // check whether the interpolated and flashed densities agree
                    if (interpolatedDensity != RealValue.FEMPTY)
                    {
                        this.pIPPP.FlashStream(this.lclStreamTemplate, this.lclFlashType, xValue, yValue);
                        pVapour = this.lclStreamTemplate.GetPhaseByType(PhaseType.Vapour);
                        if ((pVapour != null) && (pVapour.MolarFraction.Value > 0.0))
                        {
                            flashedDensity = pVapour.GetProperty(PropertyType.Density);
                            if ((flashedDensity * (1 + percentage) < interpolatedDensity) || (interpolatedDensity < flashedDensity * (1 - percentage)))
                            {
                                // Adds the midpoint as a column. The i-- with break re-runs the
                                // same i on the narrower cell, here 10..15 with midpoint 12.5, and
                                // this repeats while the densities disagree.
                                this.ExtendXdata(xValue);
                                xCount = this.lclxData.Length() - 1;
                                i--;
                                break;
                            }
                        }
                    }
                }
            }
            //
            // Remove high gradient saturation data
            //
            for (int i = 0; i < xCount; i++)
            {
                xValue = this.lclxData[i];
                idxX = this.lclxData.Find(xValue);
                for (int j = 0; j < yCount; j++)
                {
                    // Y midpoint at each X grid value, checked the same way.
                    yValue = this.lclyData[j] + ((this.lclyData[j + 1] - this.lclyData[j]) / 2.0);
                    int idxY = this.lclyData.Find(yValue);
                    interpolatedDensity = DoInterpolation(PropertyType.Density, PhaseType.Vapour, xValue, i, yValue, j);

                    // check whether the interpolated and flashed densities agree
                    if (interpolatedDensity != RealValue.FEMPTY)
                    {
                        this.pIPPP.FlashStream(this.lclStreamTemplate, this.lclFlashType, xValue, yValue);
                        pVapour = this.lclStreamTemplate.GetPhaseByType(PhaseType.Vapour);
                        if ((pVapour != null) && (pVapour.MolarFraction.Value > 0.0))
                        {
                            flashedDensity = pVapour.GetProperty(PropertyType.Density);
                            if ((flashedDensity * (1 + percentage) < interpolatedDensity) || (interpolatedDensity < flashedDensity * (1 - percentage)))
                            {
                                // Adds the midpoint as a row without retrying. The next j starts
                                // at the new row, so the lower half of the split cell is not
                                // checked again.
                                this.ExtendYdata(yValue);
                                yCount = this.lclyData.Length() - 1;
                            }
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Stores newStream at grid point (xValue, yValue) only if that cell has no stream; an
        /// occupied cell gives a warning. With Mode true, out-of-range values are first added to
        /// the axes, and ExtendXdata or ExtendYdata flash every cell of the new column or row. So
        /// after a widening the cell is already occupied and the warning follows.
        /// </summary>
        public void SetStream(double xValue, double yValue, IFlowStream newStream)
        {
            //
            //  Check that Interpolator has been initialised
            //
            if (this.lclInitialised == true)
            {
                //
                // get variables required for stream collection lookup
                //
                bool rescreenData = false;
                bool inRange = true;
                int lclxIndex, lclyIndex;
                lclxIndex = this.lclxData.Find(xValue);
                lclyIndex = this.lclyData.Find(yValue);

                if (this.lclExtendMode == false)
                {
                    //
                    // report requests outside the existing range
                    //
                    if ((lclxIndex == -3) || (lclyIndex == -3))
                    {
                        if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Requested index value is below existing range (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
                        // With Mode false the error is logged here and again by the final log
                        // line.
                        inRange = false;
                    }
                    else if ((lclxIndex == -2) || (lclyIndex == -2))
                    {
                        if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Requested index value is above existing range (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
                        inRange = false;
                    }
                }

                if ((lclxIndex == -3) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the X-value range to include the new value
                    //
                    this.ExtendXdata(xValue);
                    lclxIndex = this.lclxData.Find(xValue);
                    rescreenData = true;
                }

                if ((lclyIndex == -3) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the Y-value range to include the new value
                    //
                    this.ExtendYdata(yValue);
                    lclyIndex = this.lclyData.Find(yValue);
                    rescreenData = true;
                }

                if ((lclxIndex == -2) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the X-value range to include the new value
                    //
                    this.ExtendXdata(xValue);
                    lclxIndex = this.lclxData.Find(xValue);
                    rescreenData = true;
                }

                if ((lclyIndex == -2) && (this.lclExtendMode == true))
                {
                    //
                    // Extend the Y-value range to include the new value
                    //
                    this.ExtendYdata(yValue);
                    lclyIndex = this.lclyData.Find(yValue);
                    rescreenData = true;
                }
                //
                // Get the stream from the stream collection
                //
                if ((inRange == true) && (lclxIndex != -1) && (lclyIndex != -1))
                {
                    if (rescreenData)
                    {
                        this.ScreenData();
                        lclxIndex = this.lclxData.Find(xValue);
                        lclyIndex = this.lclyData.Find(yValue);
                    }
                    //
                    // Set the drop in replacement stream
                    //
                    if (this.lclxy2item[lclxIndex, lclyIndex] < 0)
                    {
                        this.lclFlowStreams.Add(newStream);
                        this.lclxy2item[lclxIndex, lclyIndex] = this.lclFlowStreams.Count - 1;
                        return;
                    }
                    else if (this.lclMessageLog != null)
                    {
                        this.lclMessageLog.Add(MessageLogType.WarningEvent, "Failed to add stream as it already specified (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
                        return;
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("Interpolator must be initialised before continuing");
            }
            if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.ErrorEvent, "Failed to set the requested property value (X = " + xValue.ToString() + ", Y = " + yValue.ToString() + " )");
        }

        /// <summary>
        /// Only stored here; createIPPP passes it to new packages and may overwrite it for most
        /// bases.
        /// </summary>
        public BooleanSwitchEnum CheckEnthalpyBase
        {
            get
            {
                try
                {
                    return this.checkHBase;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    this.checkHBase = value;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }

        public IMessageLog MessageLog
        {
            get
            {
                return this.lclMessageLog;
            }
            set
            {
                this.lclMessageLog = value;
            }
        }

        /// <summary>
        /// Only stored here; createIPPP passes it to each new package.
        /// </summary>
        public object HysysSecurity
        {
            get
            {
                try
                {
                    return this.myHysysSecurity;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    this.myHysysSecurity = value;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }

        /// <summary>
        /// A new step affects only later extensions; existing axis values stay where they are.
        /// </summary>
        public double XGrid
        {
            get
            {
                return this.lclxGrid;
            }
            set
            {
                this.lclxGrid = value;
            }
        }

        public double YGrid
        {
            get
            {
                return this.lclyGrid;
            }
            set
            {
                this.lclyGrid = value;
            }
        }

        /// <summary>
        /// The writers test this before opening any file.
        /// </summary>
        public bool IsReady
        {
            get
            {
                return this.lclInitialised;
            }
        }

        public InterpolatorOptions InterpolatorType
        {
            get
            {
                return this.lclInterpolatorType;
            }
            set
            {
                // Accepted only while the type is still unset (negative) and the value is Linear;
                // anything else is ignored without an error. The value is stored only, since
                // DoInterpolation is bilinear whatever it holds.
                if ((this.lclInterpolatorType < ((InterpolatorOptions)0)) && ((value >= InterpolatorOptions.Linear) && (value <= InterpolatorOptions.Linear)))
                {
                    this.lclInterpolatorType = value;
                }
            }
        }

        public bool Mode
        {
            get
            {
                return this.lclExtendMode;
            }
            set
            {
                this.lclExtendMode = value;
            }
        }

        public FlashType FlashType
        {
            get
            {
                return this.lclFlashType;
            }
        }

        public IFlowStream StreamBasis
        {
            get
            {
                return this.lclStreamTemplate;
            }
            set
            {
                // Accepts a template only while none is set, and later values are ignored
                // silently. Initialise(PropertyPackage ...) and ResetComposition assign the field
                // directly instead.
                if ((this.lclStreamTemplate == null) && (value != null))
                {
                    this.lclStreamTemplate = value;
                }
            }
        }

        public PropertyPackage PPPackageType
        {
            get
            {
                return this.lclpppType;
            }
            set
            {
                // Accepted once, while no type is set, and only inside the enum range tested here.
                // The package sees it only if it is set before setIPPP first creates one.
                if ((this.lclpppType < ((PropertyPackage)0)) && ((value >= PropertyPackage.Ideal_Ideal) && (value <= PropertyPackage.SoaveRedlichKwong_LK)))
                {
                    this.lclpppType = value;
                }
            }
        }

        public string CTFPath
        {
            get
            {
                return this.ctfPath;
            }
            set
            {
                this.ctfPath = value;
            }
        }

        /// <summary>
        /// The setter replaces the axis values only; the map and the streams are left untouched. A
        /// new array must keep the same length and order to stay consistent with them, and the same
        /// holds for Ydata.
        /// </summary>
        public double[] Xdata
        {
            get
            {
                return this.lclxData.Values;
            }
            set
            {
                this.lclxData.Values = value;
            }
        }

        public double[] Ydata
        {
            get
            {
                return this.lclyData.Values;
            }
            set
            {
                this.lclyData.Values = value;
            }
        }

        /// <summary>
        /// Changing the axis type here does not change lclFlashType, which Initialise chose from
        /// the original pair.
        /// </summary>
        public PropertyType XdataType
        {
            get
            {
                return this.lclxData.IndependantVariableType;
            }
            set
            {
                this.lclxData.IndependantVariableType = value;
            }
        }

        public PropertyType YdataType
        {
            get
            {
                return this.lclyData.IndependantVariableType;
            }
            set
            {
                this.lclyData.IndependantVariableType = value;
            }
        }

        public int Xlength
        {
            get
            {
                return this.lclxData.Length();
            }
        }

        public int Ylength
        {
            get
            {
                return this.lclyData.Length();
            }
        }

        public IPPPOptionalPackageBaseEnum PackageBase
        {
            get
            {
                return this.packageBase;
            }
            set
            {
                try
                {
                    // Accepts the range Default to FlarenetProperty plus COMThermoBlackOil;
                    // anything else throws. It takes effect only when a package is next created.
                    if (((IPPPOptionalPackageBaseEnum.Default <= value) && (value <= IPPPOptionalPackageBaseEnum.FlarenetProperty)) || (value == IPPPOptionalPackageBaseEnum.COMThermoBlackOil))
                        this.packageBase = value;
                    else
                        throw new Exception("Unsupported package");
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }

        /// <summary>
        /// Lets the caller supply a package. setIPPP then uses it as it is and only pushes its
        /// settings to it.
        /// </summary>
        public IPhysicalPropertyPackage InternalPropPackage
        {
            get
            {
                return this.pIPPP;
            }
            set
            {
                this.pIPPP = value;
            }
        }

        /// <summary>
        /// Passes straight through to the package when the stream's ID matches the template's.
        /// Otherwise it logs and returns FEMPTY. The saturation and critical-point calls do not use
        /// the table.
        /// </summary>
        public double CalculateBubblePoint(IFlowStream workStream)
        {
            if (workStream.StreamID != this.lclStreamTemplate.StreamID)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Stream ID differs from Property Interpolator Stream ID");
            }
            else
            {
                try
                {
                    this.setIPPP();
                    return this.pIPPP.CalculateBubblePoint(workStream);
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            return RealValue.FEMPTY;
        }

        /// <summary>
        /// Not answered here: always FEMPTY. The next two methods behave the same way.
        /// </summary>
        public double CalculateCv(IFlowStream Stream, PhaseType PT)
        {
            return RealValue.FEMPTY;
        }

        public double CalculateDRhoDP(IFlowStream Stream, PhaseType PT)
        {
            return RealValue.FEMPTY;
        }

        public double CalculateDRhoDT(IFlowStream Stream, PhaseType PT)
        {
            return RealValue.FEMPTY;
        }

        /// <summary>
        /// Same ID check and pass-through as the method above, at a given pressure.
        /// </summary>
        public double CalculateBubblePoint(IFlowStream workStream, double pressure)
        {
            if (workStream.StreamID != this.lclStreamTemplate.StreamID)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Stream ID differs from Property Interpolator Stream ID");
            }
            else
            {
                try
                {
                    this.setIPPP();
                    return this.pIPPP.CalculateBubblePoint(workStream, pressure);
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            return RealValue.FEMPTY;
        }

        /// <summary>
        /// Same ID check; the package computes the critical pressure for the phase.
        /// </summary>
        public double CalculateCriticalPressure(IFlowStream workStream, PhaseType typeOfPhase)
        {
            if (workStream.StreamID != this.lclStreamTemplate.StreamID)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Stream ID differs from Property Interpolator Stream ID");
            }
            else
            {
                try
                {
                    this.setIPPP();
                    return this.pIPPP.CalculateCriticalPressure(workStream, typeOfPhase);
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            return RealValue.FEMPTY;
        }

        /// <summary>
        /// Dew-point counterpart of CalculateBubblePoint, with the same ID check.
        /// </summary>
        public double CalculateDewPoint(IFlowStream workStream)
        {
            if (workStream.StreamID != this.lclStreamTemplate.StreamID)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Stream ID differs from Property Interpolator Stream ID");
            }
            else
            {
                try
                {
                    this.setIPPP();
                    return this.pIPPP.CalculateDewPoint(workStream);
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            return RealValue.FEMPTY;
        }

        /// <summary>
        /// Dew point at a given pressure, with the same ID check.
        /// </summary>
        public double CalculateDewPoint(IFlowStream workStream, double pressure)
        {
            if (workStream.StreamID != this.lclStreamTemplate.StreamID)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Stream ID differs from Property Interpolator Stream ID");
            }
            else
            {
                try
                {
                    this.setIPPP();
                    return this.pIPPP.CalculateDewPoint(workStream, pressure);
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            return RealValue.FEMPTY;
        }

        /// <summary>
        /// Reads the two flash values that match typeOfFlash from the stream's overall phase and
        /// interpolates at them. If GetFlashData fails, this throws.
        /// </summary>
        public double CalculateProperty(IFlowStream workStream, PropertyType typeOfProperty, PhaseType typeOfPhase, FlashType typeOfFlash)
        {
            double workFlashData1, workFlashData2;

            //
            // Obtain the flash data from the stream
            //
            if (this.GetFlashData(workStream, typeOfFlash, out workFlashData1, out workFlashData2) == true)
            {
                return this.CalculateProperty(workStream, typeOfProperty, typeOfPhase, typeOfFlash, workFlashData1, workFlashData2);
            }
            throw new InvalidOperationException("Failed to retreive flash data");
        }

        /// <summary>
        /// Interpolates only when the stream ID and the flash type both match the table's. data1
        /// and data2 must be the X and Y values in that order, e.g. pressure then enthalpy for a PH
        /// table. A mismatch logs and gives FEMPTY.
        /// </summary>
        public double CalculateProperty(IFlowStream workStream, PropertyType typeOfProperty, PhaseType typeOfPhase, FlashType typeOfFlash, double data1, double data2)
        {
            //
            // Check only the Stream Uid
            //
            if (workStream.StreamID != this.lclStreamTemplate.StreamID)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Stream ID differs from Property Interpolator Stream ID");
            }
            //
            // Check only the Flash Option
            //
            else if (typeOfFlash != this.lclFlashType)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Flash Type requested is differs from Property Interpolator Flash Type");
            }
            else
            {
                //
                // Calculate the property
                //
                return this.InterpolateProperty(typeOfProperty, typeOfPhase, data1, data2);
            }
            return RealValue.FEMPTY;
        }

        /// <summary>
        /// Reads the flash values from the stream, then defers to the overload below.
        /// </summary>
        public double CalculateSurfaceTension(IFlowStream workStream, PhaseType typeOfPhase, FlashType typeOfFlash)
        {
            double workFlashData1, workFlashData2;

            //
            // Obtain the flash data from the stream
            //
            if (this.GetFlashData(workStream, typeOfFlash, out workFlashData1, out workFlashData2) == true)
            {
                return this.CalculateSurfaceTension(workStream, typeOfPhase, typeOfFlash, workFlashData1, workFlashData2);
            }
            throw new InvalidOperationException("Failed to retreive flash data");
        }

        /// <summary>
        /// After the same checks, surface tension comes from the package, not from the table.
        /// </summary>
        public double CalculateSurfaceTension(IFlowStream workStream, PhaseType typeOfPhase, FlashType typeOfFlash, double data1, double data2)
        {
            //
            // Check only the Stream Uid
            //
            if (workStream.StreamID != this.lclStreamTemplate.StreamID)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Stream ID differs from Property Interpolator Stream ID");
            }
            //
            // Check only the Flash Option
            //
            else if (typeOfFlash != this.lclFlashType)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Flash Type requested is differs from Property Interpolator Flash Type");
            }
            else
            {
                //
                // Calculate the property
                //
                try
                {
                    this.setIPPP();
                    return this.pIPPP.CalculateSurfaceTension(workStream, typeOfPhase, typeOfFlash);
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            return RealValue.FEMPTY;
        }

        /// <summary>
        /// Fills workStream from the table at the flash values stored in its overall phase.
        /// </summary>
        public void FlashStream(IFlowStream workStream, FlashType typeOfFlash)
        {
            double workFlashData1, workFlashData2;

            //
            // Obtain the flash data from the stream
            //
            if (this.GetFlashData(workStream, typeOfFlash, out workFlashData1, out workFlashData2) == true)
            {
                this.FlashStream(workStream, typeOfFlash, workFlashData1, workFlashData2);
                return;
            }
            throw new InvalidOperationException("Failed to retreive flash data");
        }

        /// <summary>
        /// A mismatched ID or flash type only logs and returns, leaving workStream as it was.
        /// Otherwise InterpolateStream fills it, widening the table if Mode is true.
        /// </summary>
        public void FlashStream(IFlowStream workStream, FlashType typeOfFlash, double data1, double data2)
        {
            //
            // Check only the Stream Uid
            //
            if (workStream.StreamID != this.lclStreamTemplate.StreamID)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Stream ID differs from Property Interpolator Stream ID");
                return;
            }
            //
            // Check only the Flash Option
            //
            else if (typeOfFlash != this.lclFlashType)
            {
                if (this.lclMessageLog != null) this.lclMessageLog.Add(MessageLogType.InformationEvent, "The Flash Type requested is differs from Property Interpolator Flash Type");
                return;
            }
            else
            {
                //
                //  Check that Interpolator has been initialised
                //
                if (this.lclInitialised == true)
                {
                    this.InterpolateStream(workStream, data1, data2);
                    return;
                }
                else
                {
                    throw new InvalidOperationException("Interpolator must be initialised before continuing");
                }
            }
        }

        /// <summary>
        /// Reads the flash values from the stream, then flashes it through the overload below.
        /// </summary>
        public void ReflashStreamWithSameComposition(IFlowStream workStream, FlashType typeOfFlash)
        {
            double workFlashData1, workFlashData2;

            //
            // Obtain the flash data from the stream
            //
            if (this.GetFlashData(workStream, typeOfFlash, out workFlashData1, out workFlashData2) == true)
            {
                this.ReflashStreamWithSameComposition(workStream, typeOfFlash, workFlashData1, workFlashData2);
                return;
            }
            throw new InvalidOperationException("Failed to retreive flash data");
        }

        /// <summary>
        /// Flashes workStream with the package, not the table, using the table's flash type;
        /// typeOfFlash only chose which values were read. pIPPP is used without setIPPP, so a
        /// package must already exist.
        /// </summary>
        public void ReflashStreamWithSameComposition(IFlowStream workStream, FlashType typeOfFlash, double data1, double data2)
        {
            try
            {
                //  Check that Interpolator has been initialised
                //
                if (this.lclInitialised == true)
                {
                    this.pIPPP.FlashStream(workStream, this.lclFlashType, data1, data2);


                    return;
                }
                else
                {
                    throw new InvalidOperationException("Interpolator must be initialised before continuing");
                }
            }
            catch (Exception E)
            {
                throw new Exception("Reflash Stream With Same Composition Failed", E);
            }
        }

        /// <summary>
        /// Reaches the package at the next setIPPP call. The first Initialise resets it to FullSet.
        /// </summary>
        public FlashCalculationLevelEnum FlashLevel
        {
            get
            {
                try
                {
                    return this.flashLevel;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
            set
            {
                try
                {
                    this.flashLevel = value;
                }
                catch (Exception E)
                {
                    throw E;
                }
            }
        }

        /// <summary>
        /// Sets the phase treatment before flashing, and VapourLiquidLiquid also turns liquid
        /// combining off. The setIPPP inside GenerateTable passes both to the package. Like
        /// GenerateTable, it appends to the streams already stored.
        /// </summary>
        public void GenerateTable(CalculatedPhasesEnum CalcPhases)
        {
            //
            //  Check that Interpolator has been initialised
            //
            if (this.lclInitialised == true)
            {
                if (CalcPhases == CalculatedPhasesEnum.VapourLiquidLiquid)
                {
                    cMethod = CombinationMethodForLiquidPhases.DoNotCombine;
                }
                mCalculatedPhases = CalcPhases;

                this.GenerateTable();
                return;
            }
            else
            {
                throw new InvalidOperationException("Interpolator must be initialised before continuing");
            }
        }

        /// <summary>
        /// Like the one-argument ResetComposition, but it also sets the liquid combination and the
        /// phase treatment and pushes them to the package at once. The package must already exist
        /// and implement IAHPhysicalPropertyPackageBase.
        /// </summary>
        public void ResetComposition(IFlowStream NewStreamBasis, CalculatedPhasesEnum cPEnum, CombinationMethodForLiquidPhases cMLPhases)
        {
            this.lclInitialised = true;
            this.lclFlowStreams.Clear();
            this.lclxy2item.Clear();
            this.lclStreamTemplate = NewStreamBasis.Clone() as IFlowStream;
            this.Mode = false;
            this.cMethod = cMLPhases;
            this.mCalculatedPhases = cPEnum;
            (this.pIPPP as IAHPhysicalPropertyPackageBase).LiquidPhaseCombination = cMethod;
            (this.pIPPP as IAHPhysicalPropertyPackageBase).CalculatedPhases = mCalculatedPhases;
            this.GenerateTable();
        }

        /// <summary>
        /// Write-only. createIPPP reads it when it makes a package.
        /// </summary>
        public int LicenseCookie
        {
            set
            {
                this.licenseCookie = value;
            }
        }

        /// <summary>
        /// Forwards to the package when it implements IAHPhysicalPropertyPackageBase. Otherwise get
        /// returns null and set does nothing.
        /// </summary>
        public IEmulsionViscosityCorrelation EmulsionViscosityCorrelation
        {
            get
            {
                IAHPhysicalPropertyPackageBase pp = this.pIPPP as IAHPhysicalPropertyPackageBase;
                if (pp != null)
                {
                    return pp.EmulsionViscosityCorrelation;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                IAHPhysicalPropertyPackageBase pp = this.pIPPP as IAHPhysicalPropertyPackageBase;
                if (pp != null)
                {
                    pp.EmulsionViscosityCorrelation = value;
                }
            }
        }

        /// <summary>
        /// Makes a new package when the base changes or none exists, and gives it the current flash
        /// level. It then starts the package from the four strings, or, for the one base tested
        /// below, links it to the stream. The other settings reach the new package at the next
        /// setIPPP call.
        /// </summary>
        public void InitFromStrings(IPPPOptionalPackageBaseEnum package, string sPropertyMgr, string sCompoundCollection, string sExtPackageDef, string sExtFlashdef, IFlowStream stream)
        {
            try
            {
                if ((packageBase != package) || pIPPP == null)
                {
                    packageBase = package;

                    IAHPhysicalPropertyPackageBase temp = this.createIPPP();
                    this.pIPPP = temp;
                    this.pIPPP.FlashLevel = this.flashLevel;
                }

                if (package != IPPPOptionalPackageBaseEnum.AspenProperty)
                {
                    (this.pIPPP as IPPPWithCOMThermoBase).InitFromStrings(sPropertyMgr, sCompoundCollection, sExtPackageDef, sExtFlashdef, stream);
                }
                else
                {
                    (this.pIPPP as IPPPWithAspenProperties).LinkedFromHysys(stream);
                }
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Maps each flash type to the two overall-phase values that specify it, X value first,
        /// e.g. THFlash gives temperature then enthalpy. A stream without an overall phase, or an
        /// unknown type, gives false and FEMPTY outputs.
        /// </summary>
        private bool GetFlashData(IFlowStream workStream, FlashType typeOfFlash, out double data1, out double data2)
        {
            IPhase overAllPhase = workStream.GetPhaseByType(PhaseType.Overall);
            if (overAllPhase == null)
            {
                data1 = RealValue.FEMPTY;
                data2 = RealValue.FEMPTY;
                return false;
            }
            switch (typeOfFlash)
            {
                case FlashType.PTFlash:
                    data1 = overAllPhase.Pressure.Value;
                    data2 = overAllPhase.Temperature.Value;
                    break;
                case FlashType.PSFlash:
                    data1 = overAllPhase.Pressure.Value;
                    data2 = overAllPhase.Entropy.Value;
                    break;
                case FlashType.PHFlash:
                    data1 = overAllPhase.Pressure.Value;
                    data2 = overAllPhase.Enthalpy.Value;
                    break;
                case FlashType.THFlash:
                    data1 = overAllPhase.Temperature.Value;
                    data2 = overAllPhase.Enthalpy.Value;
                    break;
                case FlashType.TSFlash:
                    data1 = overAllPhase.Temperature.Value;
                    data2 = overAllPhase.Entropy.Value;
                    break;
                default:
                    data1 = RealValue.FEMPTY;
                    data2 = RealValue.FEMPTY;
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Bilinear interpolation in the cell that the current brackets of both axes name; the
        /// index arguments are not read. The corners are L0 (xLo, yLo), LDIV (xLo, yHi), H0 (xHi,
        /// yLo) and HDIV (xHi, yHi). It gives FEMPTY when a bracket is -1, a corner has no stream,
        /// or a corner stream lacks the phase.
        /// </summary>
        private double DoInterpolation(PropertyType typeOfProperty, PhaseType typeOfPhase, double xValue, int xIndex, double yValue, int yIndex)
        {
            double L0 = 0.0;
            double LDIV = 0.0;
            double H0 = 0.0;
            double HDIV = 0.0;

            //
            // Calculate the values required
            //
            if ((this.lclxData.LoBracket == -1) || (this.lclxData.HiBracket == -1) || (this.lclyData.LoBracket == -1) || (this.lclyData.HiBracket == -1))
            {
                return RealValue.FEMPTY;
            }
            // Fractions of the way across the cell. For example, x 75 in the cell 70..80 gives
            // LFRAC 0.5.
            double LFRAC = (xValue - this.lclxData[this.lclxData.LoBracket]) / (this.lclxData[this.lclxData.HiBracket] - this.lclxData[this.lclxData.LoBracket]);
            double HFRAC = (yValue - this.lclyData[this.lclyData.LoBracket]) / (this.lclyData[this.lclyData.HiBracket] - this.lclyData[this.lclyData.LoBracket]);

            int iStream = this.lclxy2item[this.lclxData.LoBracket, this.lclyData.LoBracket];
            if (iStream == -1)
            { return RealValue.FEMPTY; }
            IPhase tmpPhase = this.lclFlowStreams.Item(iStream).GetPhaseByType(typeOfPhase);

            if (tmpPhase != null)
            {
                L0 = tmpPhase.GetProperty(typeOfProperty);
            }
            else
            {
                return RealValue.FEMPTY;
            }

            iStream = this.lclxy2item[this.lclxData.LoBracket, this.lclyData.HiBracket];
            if (iStream == -1)
            { return RealValue.FEMPTY; }
            tmpPhase = this.lclFlowStreams.Item(iStream).GetPhaseByType(typeOfPhase);

            if (tmpPhase != null)
            {
                LDIV = tmpPhase.GetProperty(typeOfProperty);
            }
            else
            {
                return RealValue.FEMPTY;
            }

            iStream = this.lclxy2item[this.lclxData.HiBracket, this.lclyData.LoBracket];
            if (iStream == -1)
            { return RealValue.FEMPTY; }
            tmpPhase = this.lclFlowStreams.Item(iStream).GetPhaseByType(typeOfPhase);

            if (tmpPhase != null)
            {
                H0 = tmpPhase.GetProperty(typeOfProperty);
            }
            else
            {
                return RealValue.FEMPTY;
            }

            iStream = this.lclxy2item[this.lclxData.HiBracket, this.lclyData.HiBracket];
            if (iStream == -1)
            { return RealValue.FEMPTY; }
            tmpPhase = this.lclFlowStreams.Item(iStream).GetPhaseByType(typeOfPhase);

            if (tmpPhase != null)
            {
                HDIV = tmpPhase.GetProperty(typeOfProperty);
            }
            else
            {
                return RealValue.FEMPTY;
            }

            // if there is a 'zero' value in L0 then it is the transition phase from vapour to liquid
            // we have to set this point either to L0 or LDIV!
            if ((L0 == 0) || (LDIV == 0))
            {
                // A zero corner takes the value of its partner at the same X. L0 0 and LDIV 20
                // both become 20, and two zeros stay 0.
                if (L0 == 0)
                {
                    L0 = LDIV;
                }
                else
                {
                    LDIV = L0;
                }
            }
            // if there is a 'zero' value in H0 then it is the transition phase from vapour to liquid
            // we have to set this point either to H0 or HDIV!
            if ((H0 == 0) || (HDIV == 0))
            {
                if (H0 == 0)
                {
                    H0 = HDIV;
                }
                else
                {
                    HDIV = H0;
                }
            }

            //
            // Linear interpolation in the y direction, then in the x direction
            //
            double valueAtXLo = (L0 + (HFRAC * (LDIV - L0)));
            // Example: corners 10, 20, 30 and 40 with LFRAC 0.5 and HFRAC 0.25 give 12.5 at low X
            // and 32.5 at high X, and a result of 22.5.
            double valueAtXHi = (H0 + (HFRAC * (HDIV - H0)));
            return (valueAtXLo + (LFRAC * (valueAtXHi - valueAtXLo)));
        }

        /// <summary>
        /// Copies the phase layout of the low-corner stream into workStream when the phase counts
        /// differ. It then sets 19 properties of every phase from 0 to the count through
        /// InterpolateProperty, and each call repeats Find so the brackets stay on this point. With
        /// NumberOfPhases 2, phases 0 to 2 make 57 calls.
        /// </summary>
        private void DoStreamInterpolation(IFlowStream workStream, double xValue, int xIndex, double yValue, int yIndex)
        {
            //
            // Calculate the values required
            //
            if ((this.lclxData.LoBracket == -1) || (this.lclxData.HiBracket == -1) || (this.lclyData.LoBracket == -1) || (this.lclyData.HiBracket == -1))
            {
                throw new Exception("DoStreamInterpolation - interpolation not bracketed, xValue = " + xValue + " yValue = " + yValue);
            }
            // The grid values at the low brackets are on the axis, so GetStream returns the stored
            // stream without widening.
            IFlowStream referenceStream = this.GetStream(this.lclxData[this.lclxData.LoBracket], this.lclyData[this.lclyData.LoBracket]);
            if (workStream.NumberOfPhases != referenceStream.NumberOfPhases)
            {
                workStream.NumberOfPhases = referenceStream.NumberOfPhases;
                for (int i = 0; i < workStream.NumberOfPhases; i++)
                {
                    workStream.GetPhaseByID(i + 1).PhaseType = referenceStream.GetPhaseByID(i + 1).PhaseType;
                }
            }
            if (workStream == null)
            {
                throw new Exception("DoStreamInterpolation workstream is null");
            }
            for (int i = 0; i <= workStream.NumberOfPhases; i++)
            {
                IPhase tmpPhase = workStream.GetPhaseByID(i);
                tmpPhase.Conductivity.Value = InterpolateProperty(PropertyType.Conductivity, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.Cp.Value = InterpolateProperty(PropertyType.Cp, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.CriticalPressure.Value = InterpolateProperty(PropertyType.CriticalPressure, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.Cv.Value = InterpolateProperty(PropertyType.Cv, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.Density.Value = InterpolateProperty(PropertyType.Density, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.Enthalpy.Value = InterpolateProperty(PropertyType.Enthalpy, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.Entropy.Value = InterpolateProperty(PropertyType.Entropy, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.InternalEnergy.Value = InterpolateProperty(PropertyType.InternalEnergy, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.MassFraction.Value = InterpolateProperty(PropertyType.MassFraction, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.MolarFraction.Value = InterpolateProperty(PropertyType.MolarFraction, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.MolecularWeight.Value = InterpolateProperty(PropertyType.MolecularWeight, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.Pressure.Value = InterpolateProperty(PropertyType.Pressure, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.SurfaceTension.Value = InterpolateProperty(PropertyType.SurfaceTension, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.Temperature.Value = InterpolateProperty(PropertyType.Temperature, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.Viscosity.Value = InterpolateProperty(PropertyType.Viscosity, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.DerivativeOfDensityToPressure.Value = InterpolateProperty(PropertyType.DerivativeOfDensityToPressure, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.DerivativeOfDensityToTemperature.Value = InterpolateProperty(PropertyType.DerivativeOfDensityToTemperature, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.DerivativeOfInternalEnergyToPressure.Value = InterpolateProperty(PropertyType.DerivativeOfInternalEnergyToPressure, tmpPhase.PhaseType, xValue, yValue);
                tmpPhase.DerivativeOfInternalEnergyToTemperature.Value = InterpolateProperty(PropertyType.DerivativeOfInternalEnergyToTemperature, tmpPhase.PhaseType, xValue, yValue);
            }
        }

        /// <summary>
        /// Creates the package once, then on every call pushes the flash level, liquid combination,
        /// phase treatment and thermo base to it. Many methods call this before flashing, so a
        /// changed setting reaches the package at the next such call.
        /// </summary>
        private void setIPPP()
        {
            IAHPhysicalPropertyPackageBase temp = null;
            IPPPWithCOMThermoBase pIPPPCom = null;

            try
            {
                if (this.pIPPP == null)
                {
                    temp = this.createIPPP();

                    if (!(temp is AHPPPWithAspenProperties))
                    {
                        pIPPPCom = temp as IPPPWithCOMThermoBase;
                        // A package made with the default constructor is started here, after
                        // createIPPP has handed it the licence cookie, so it meets the licence check.
                        pIPPPCom.Initialise();
                        //
                        // Specify the Property Package Type or set as the default i.e. PengRobinson
                        //
                        if (this.lclpppType != ((PropertyPackage)(-1)))
                        {
                            pIPPPCom.SetPropertyPackageByEnum(this.lclpppType);
                        }
                        else
                        {
                            pIPPPCom.SetPropertyPackageByEnum(PropertyPackage.PengRobinson);
                        }
                        //
                        // Initialise the Property Packages in the IPPP preferentially through the CTF file
                        // The CTFFile loads the information used by Multiflash or the HSO through the COMThermo method
                        //
                        if (this.ctfPath != "")
                        {
                            // A file start applies only to the two bases tested here. Other bases
                            // start from the stream even when a path is set.
                            if (packageBase == IPPPOptionalPackageBaseEnum.MultiflashThroughCOMThermo || packageBase == IPPPOptionalPackageBaseEnum.Default)
                            {
                                pIPPPCom.InitFromCTF(this.ctfPath, this.lclStreamTemplate);
                            }
                            else
                            {
                                pIPPPCom.InitFromStream(this.lclStreamTemplate);
                            }
                        }
                        else
                        {
                            pIPPPCom.InitFromStream(this.lclStreamTemplate);
                        }
                    }

                    // Stored only after set-up has succeeded. A failure leaves pIPPP null, so the
                    // next call starts again.
                    this.pIPPP = temp;
                }
                //
                //  Set the flash level - gives speed improved calculations
                //
                this.pIPPP.FlashLevel = this.flashLevel;
                ((IAHPhysicalPropertyPackageBase)this.pIPPP).LiquidPhaseCombination = cMethod;
                ((IAHPhysicalPropertyPackageBase)this.pIPPP).CalculatedPhases = mCalculatedPhases;
                // heats of formation of the components are not included in the tables
                ((IAHPhysicalPropertyPackageBase)this.pIPPP).ThermoBase = ThermoBaseEnum.NotIncludeHF;
                //
                //  Add numerical derivative switch for derivative calculations
                //
                if (this.pIPPP is AHPPPWithFlarenet)
                {
                    this.useNumericalDerivatives = true;
                }
            }
            catch (Exception E)
            {
                throw E;
            }
        }
        /// <summary>
        /// Chooses the package class from packageBase and sets checkHBase and
        /// useNumericalDerivatives to match. It then hands the enthalpy switch, licence cookie and
        /// security object to the new package. Unknown bases, and the one base that cannot be
        /// created here, throw, and every failure is wrapped as "createIPPP failed.".
        /// </summary>
        private IAHPhysicalPropertyPackageBase createIPPP()
        {
            try
            {
                IAHPhysicalPropertyPackageBase temp;
                switch (this.packageBase)
                {
                    case IPPPOptionalPackageBaseEnum.AspenProperty:
                        temp = new AHPPPWithAspenProperties();
                        this.checkHBase = BooleanSwitchEnum.On;
                        break;
                    case IPPPOptionalPackageBaseEnum.Default:
                    case IPPPOptionalPackageBaseEnum.COMThermoPureComp:
                        temp = new ImpIPPPWithCOMThermoPureComp();
                        this.checkHBase = BooleanSwitchEnum.On;
                        this.useNumericalDerivatives = true;
                        break;
                    case IPPPOptionalPackageBaseEnum.COMThermoBlackOil:
                        temp = new AHPPPWithBlackOilThroughCOMThermo();
                        this.checkHBase = BooleanSwitchEnum.Undefined;
                        break;

                    case IPPPOptionalPackageBaseEnum.MultiflashThroughCOMThermo:
                        temp = new ImpIPPPWithMultiflashThroughCOMThermo();
                        if (this.checkHBase == BooleanSwitchEnum.Undefined)
                        {
                            this.checkHBase = BooleanSwitchEnum.On;
                        }
                        break;

                    case IPPPOptionalPackageBaseEnum.FlarenetProperty:
                        throw new Exception("Cannot create a Flarenet Property Package. Use the set InternalPropPackage property.");
                    default:
                        throw new Exception("Unsupported package base found.");
                }
                //
                // Set the checkHBase, license cookie and HysysSecurity
                //
                temp.CheckEnthalpyBase = this.checkHBase;
                temp.LicenseCookie = this.licenseCookie;
                temp.HysysSecurity = this.myHysysSecurity;

                // Every class except the one tested here also gets the enthalpy switch through its
                // IPPPWithCOMThermoBase interface.
                if (!(temp is AHPPPWithAspenProperties))
                {
                    (temp as IPPPWithCOMThermoBase).CheckEnthalpyBase = this.checkHBase;
                }

                return temp;
            }
            catch (Exception E)
            {
                throw new Exception("createIPPP failed. ", E);
            }
        }
    }
}
