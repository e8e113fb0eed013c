using System;
using System.Runtime.InteropServices;
using BelneLia.Components.Utilities;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	// Attribute used to register componentclass under a pre-determined name
	[ProgId("Utility.FlowStream"), ClassInterface(ClassInterfaceType.None), Guid("76F4F79B-09D6-4ADD-A0A7-368397BE01FD")]
	public class FlowStream : IFlowStream, ICloneable, IDisposable, IBlackOilStream
	{
        #region Constructors and Destructor

        ///<summary>
        ///	This is the constructor of the class FlowStream. 
        /// This constructor will create one empty phase by, which can
        /// then be filled with data
        ///</summary>
        public FlowStream()
        {
            // A new stream always starts with one phase beyond the overall phase, so the phase
            // list holds two entries.
            FlowStreamInit(1);
        }

        ///<summary>
        /// This is an overloaded constructor taking a array of pre-Solved
        /// phases as its argument. The referenced phases are copied into the
        /// new phase array
        ///<param name="refPhases"> referenced Phases that will be copied into the new phase</param>
        ///</summary>
        public FlowStream(BelneLia.Hydraulics.PropertyUtilities.Phase[] refPhases)
        {
            int nPhases;
            int i;

            // The array is initialised as a 0 based index so we must take one away from the
            // GetLength return value
            nPhases = refPhases.GetLength(0) - 1;


            // Init builds nPhases + 1 empty phases, which the loop below then overwrites slot by
            // slot. The array must hold at least nPhases + 1 elements for this to work.
            FlowStreamInit(nPhases);

            // Copy the referenced phases into the new (INITIALISED) phase
            for (i = 0; i <= this.nPhases; i++)
            {
                // Each slot is assigned the array element itself, with no Clone call.
                this.Phases[i] = refPhases[i];
            }
        }

        ///<summary>
        ///	This is the constructor of the class FlowStream. 
        /// This constructor will create the specified number of
        /// empty phases which can then be filled with data,
        /// this number goes 0- n phases
        ///<param name ="nphases">This is number of phases requested</param> 
        ///</summary>
        public FlowStream(int nphases)
        {
            // The count excludes the overall phase, so the list will hold nphases + 1 entries.
            // Init rejects any value above 4.
            FlowStreamInit(nphases);
        }

        ///<summary>
        /// Destructor.
        ///</summary>
        ~FlowStream()
        {
            //	This is the Destructor.
            Dispose(false);
        }

        #endregion Constructors and Destructor

        #region Methods
        /// <inheritdoc/>
		public void Dispose()
		{
			// The finalizer passes false, so only this explicit path disposes the phases.
			Dispose(true);
			// The phases have already been disposed, so running the finalizer as well would do
			// nothing useful.
			GC.SuppressFinalize(this);
		}

        /// <exclude/>
        protected virtual void Dispose(bool Disposing)
        {
            // A second call skips the phase loop, because the flag is set below on every path.
            if (!this.mDisposed)
            {
                if (Disposing)
                {
                    int i = -1;
                    // The count is taken from the list itself rather than from nPhases, so every
                    // stored phase is disposed.
                    int cnt = this.Phases.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        (this.Phases[i] as System.IDisposable).Dispose();
                    }
                }
            }
            // The flag is set even on the finalizer path, so a later Dispose(true) will not touch
            // the phases.
            this.mDisposed = true;
        }

	    /// <exclude/>
        ///<summary>
		/// This method mixes several streams.
		/// It is most useful when the Merge method doesn't work well
		/// This is only applicable when the STREAM is black oil
		///</summary>
        public void MixingStreams(StreamCollection streams, double[] massfrac)
        {
            // This only forwards the call. The mixing assumes this stream already holds its target
            // mass flow rate, because the result is scaled by it.
            mixingBOStreams(streams, massfrac);
        }

		/// <exclude/>
        ///<summary>
        ///This method merges the two streams s1 and s2 with flow directions FlowDir1 and FlowDir2
        /// and puts the result into the current stream
        ///<param name ="s1">The first IFlowStream to merge with. Note s1 is not changed by this method</param>
        ///<param name ="FlowDir1">The flow direction of s1; must be either 1 or -1</param> 
        ///<param name ="s2">The second IFlowStream to merge with. Note s2 is not changed by this method</param>
        ///<param name ="FlowDir2">The flow direction of s2; must be either 1 or -1</param> 
        ///</summary>
        public void MergeStreamCompositions(IFlowStream s1, int FlowDir1, IFlowStream s2, int FlowDir2)
        {
            // MergeStreamCompositions command used so that when 2nd Correlation class uses
            // the output of 1st correlation class as input to the MergeStreamCompositions
            // call the streams will always merge

            bool AllCompFracsAreZero = false;
            // Despite its name, this flag ends up true when two neighbouring weighted fractions
            // have opposite signs.
            bool AllCompFracsHaveSameSign = false;

            double[] SingleOverallMassFractions = null;
            int Indx;
            int[] S1Indices = null;
            int[] S2Indices = null;
            IComponent s1Comp = null;
            IComponent s2Comp = null;
            IComponent MyComp = null;
            bool IsCompFound = false;
            int Count;
            int nCompsS1;
            int nCompsS2;
            int nCompsNew;
            int nCompsOld;
            IPhase S1MyPhase = null;
            IPhase S2MyPhase = null;
            IPhase MyPhase = null;
            // These placeholders are overwritten before any use. They are only a guard for the
            // paths that throw early.
            double MassFlowrateS1 = RealValue.FEMPTY;//KlocwokBug
            double MassFlowrateS2 = RealValue.FEMPTY;//KlocwokBug
            double S2Flow= RealValue.FEMPTY;//KlocwokBug
            double OverallFlow = RealValue.FEMPTY;//KlocwokBug
            int Action = RealValue.EMPTY;//KlocwokBug
            // Action codes: 0 means the species order in this stream already matches both inputs,
            // 1 means a species had to be added, and 2 means an existing species sits at a
            // different index than in an input.
            const int NO_ACTION_NEGATIVE_MASS_FRACTION_OK = 0;
           

            const int NEW_SPECIE_ADDED_NEGATIVE_MASS_FRACTION_OK = 1;
            const int SPECIE_ADDED_TO_ARRAY_CONCENTRATION = 2;

            // Any failure below is wrapped in a single outer exception, so callers see
            // "MergeStreamCompositions Failure" with the real cause inside.
            try
            {
                if (s1 == null || s2 == null)
                    throw new ArgumentNullException();
                // Flow directions are sign multipliers and must be exactly +1 or -1. A value of 0
                // or 2 is rejected.
                if ((System.Math.Abs(FlowDir1) != 1) || (System.Math.Abs(FlowDir2) != 1))
                {
                    throw new Exception("Bad Flow Direction");
                }

                S1MyPhase = s1.GetPhaseByType(PhaseType.Overall);
                S2MyPhase = s2.GetPhaseByType(PhaseType.Overall);
               

                MassFlowrateS1 = s1.MassFlowrate.Value; // kg/hr
                MassFlowrateS2 = s2.MassFlowrate.Value; // kg/hr
                // Flows are signed by direction. For example, s1 = 100 kg/hr with dir +1 and s2 =
                // 40 kg/hr with dir -1 give OverallFlow = 60.
                S2Flow = MassFlowrateS2 * FlowDir2;
                OverallFlow = (MassFlowrateS1 * FlowDir1) + S2Flow;

                //If the StreamIDs are the same and the stream is NOT a black oil stream then we can leave
                //the proc because the mass flow rate equates to the overall flow and the composition of
                //the current stream is the same as the s1 and s2 compositions
                if (s1.StreamID == s2.StreamID)
                {
                    // When all three IDs match and the stream is not black oil, the composition is
                    // already shared, so only the total flow changes.
                    if ((s1.StreamID == this.StreamID) && !((IBlackOilStream)s1).IsBlackOil)
                    {
                        this.MassFlowrate.Value = OverallFlow;
                        return;
                    }
                    else
                    {
                        // The copy brings across s1's phases, its ID, and its black oil data when
                        // s1 is black oil. The flow is then overwritten with the merged value.
                        this.UpdateStreamByValue(s1);
                        this.MassFlowrate.Value = OverallFlow;
                        if (((IBlackOilStream)s1).IsBlackOil)
                        {
                            IBlackOilStream tempStream;
                            double ratio;
                            // The black oil split is scaled from whichever input flows forward,
                            // with s1 checked first. For example, a forward s1 of 100 with
                            // OverallFlow = 60 gives a ratio of 0.6, so oil, gas and water each
                            // become 0.6 times s1's value.
                            if (MassFlowrateS1 * FlowDir1 > 0)
                            {
                                tempStream = (IBlackOilStream)s1;
                                ratio = System.Math.Abs(OverallFlow / MassFlowrateS1);
                            }
                            else if (MassFlowrateS2 * FlowDir2 > 0)
                            {
                                tempStream = (IBlackOilStream)s2;
                                ratio = System.Math.Abs(OverallFlow / MassFlowrateS2);
                            }
                            else
                            {
                                // If neither input has a positive signed flow, there is no source
                                // to scale from.
                                throw new Exception("No mass flowrate.");
                            }
                            this.OilMassFlowrate.Value = tempStream.OilMassFlowrate.Value * ratio;
                            this.GasMassFlowrate.Value = tempStream.GasMassFlowrate.Value * ratio;
                            this.WaterMassFlowrate.Value = tempStream.WaterMassFlowrate.Value * ratio;
                        }
                        return;
                    }
                }
                
               


                ///* Loop through the phases of s1 and see how its species match to the
                ///* current stream. If there is no match then the current stream will
                ///* need a new component - add this new component to current stream
                MyPhase = this.GetPhaseByType(PhaseType.Overall);
                // If this stream has no overall phase, it is reset to a single-phase layout. That
                // reset also clears its black oil data and gives it a new ID.
                if (MyPhase == null)
                {
                    this.FlowStreamInit(1);
                    MyPhase = this.GetPhaseByID(0);
                    MyPhase.PhaseType = PhaseType.Overall;
                }

                Action = NO_ACTION_NEGATIVE_MASS_FRACTION_OK;
               
                // This starts as this stream's current species count. Species added for s1 extend
                // it.
                nCompsNew = MyPhase.NumberOfCompounds; // remember the numbering convention is from 0

                nCompsS1 = S1MyPhase.NumberOfCompounds;
                S1Indices = new int[nCompsS1];
                for (Indx = 0; Indx < nCompsS1; Indx++)
                {
                    s1Comp = S1MyPhase.GetComponent(Indx);
                    IsCompFound = false;
                    // The search is limited to the species present before this input was scanned.
                    // Species just added from this same input are not matched against each other.
                    nCompsOld = nCompsNew;
                    for (Count = 0; Count < nCompsOld; Count++)
                    {
                        MyComp = MyPhase.GetComponent(Count);
                        if (s1Comp.ID == MyComp.ID)
                        {
                            IsCompFound = true;
                            S1Indices[Indx] = Count;
                            // A species found at a different index than in s1 means the positions
                            // differ. This is only recorded when no species has been added yet, so
                            // code 1 takes priority over code 2.
                            if ((Indx != Count) && (Action == NO_ACTION_NEGATIVE_MASS_FRACTION_OK))
                                Action = SPECIE_ADDED_TO_ARRAY_CONCENTRATION;
                            break;
                        }
                    }
                    if (IsCompFound == false)
                    {
                        MyPhase.AddComponent(s1Comp);
                        // A newly added species goes at the end, so its index is the new count
                        // minus one.
                        S1Indices[Indx] = MyPhase.NumberOfCompounds - 1;
                        Action = NEW_SPECIE_ADDED_NEGATIVE_MASS_FRACTION_OK;
                    }
                }

                // now do the same for stream 2
                nCompsNew = MyPhase.NumberOfCompounds;

                nCompsS2 = S2MyPhase.NumberOfCompounds;
                S2Indices = new int[nCompsS2];
                for (Indx = 0; Indx < nCompsS2; Indx++)
                {
                    s2Comp = S2MyPhase.GetComponent(Indx);
                    IsCompFound = false;
                    nCompsOld = nCompsNew;
                    for (Count = 0; Count < nCompsOld; Count++)
                    {
                        MyComp = MyPhase.GetComponent(Count);
                        if (s2Comp.ID == MyComp.ID)
                        {
                            IsCompFound = true;
                            S2Indices[Indx] = Count;
                            if ((Indx != Count) && (Action == NO_ACTION_NEGATIVE_MASS_FRACTION_OK))
                            {
                                Action = SPECIE_ADDED_TO_ARRAY_CONCENTRATION;
                            }
                            break;
                        }
                    }
                    if (IsCompFound == false)
                    {
                        MyPhase.AddComponent(s2Comp);
                        S2Indices[Indx] = MyPhase.NumberOfCompounds - 1;
                        Action = NEW_SPECIE_ADDED_NEGATIVE_MASS_FRACTION_OK;
                    }
                }

                /* Now loop through the species of the CURRENT flowstream and add the
                * mass fractions for both input streams if they are the same */

                nCompsNew = MyPhase.NumberOfCompounds; // remember the numbering convention is from 0

                // Every slot starts at zero, so a species present in only one input keeps only
                // that input's contribution.
                SingleOverallMassFractions = new double[nCompsNew];

                for (Indx = 0; Indx < nCompsS1; Indx++)
                {
                    // Each slot holds a signed component mass flow, for example 100 × 0.3 = 30
                    // kg/hr, rather than a fraction.
                    SingleOverallMassFractions[S1Indices[Indx]] = MassFlowrateS1 * FlowDir1 * S1MyPhase.ComponentMassFractions[Indx].Value;
                }
                for (Count = 0; Count < nCompsS2; Count++)
                {
                    // Contributions add onto s1's values through the index map. For example, 30 +
                    // (-40 × 0.5) = 10 kg/hr.
                    SingleOverallMassFractions[S2Indices[Count]] = SingleOverallMassFractions[S2Indices[Count]] + (S2Flow * S2MyPhase.ComponentMassFractions[Count].Value);
                }

                AllCompFracsAreZero = true;

                for (Indx = 0; Indx < nCompsNew; Indx++)
                {
                    // An exact zero test is used. If every component flow is zero, the division
                    // below is skipped, so there is no 0/0.
                    if (!(SingleOverallMassFractions[Indx] == 0.0))
                    {
                        AllCompFracsAreZero = false;
                        break;
                    }
                }

                AllCompFracsHaveSameSign = false;

                if (nCompsNew > 0)
                {
                    // Adjacent slots are compared pairwise, so any single sign change anywhere in
                    // the list sets the flag.
                    for (Indx = 1; Indx < nCompsNew; Indx++)
                    {
                        if (SingleOverallMassFractions[Indx] * SingleOverallMassFractions[Indx - 1] < 0)
                        {
                            AllCompFracsHaveSameSign = true;
                            break;
                        }
                    }
                }
                //calculates the mass fractions of all the components depending on the flow rates
                if ((AllCompFracsAreZero == false) && (AllCompFracsHaveSameSign == false))
                {
                    for (Indx = 0; Indx < nCompsNew; Indx++)
                    {
                        // Dividing the signed component flows by the signed total gives fractions
                        // that sum to 1. For example, 10 / 60 = 0.167.
                        SingleOverallMassFractions[Indx] = SingleOverallMassFractions[Indx] / OverallFlow;
                        MyPhase.ComponentMassFractions[Indx].Value = SingleOverallMassFractions[Indx];
                    }
                }
                else if (AllCompFracsAreZero == true || AllCompFracsHaveSameSign == true)
                {
                    for (Indx = 0; Indx < nCompsNew; Indx++)
                    {
                        // In the fallback, species that came only from s2 end up at zero, and s1's
                        // fractions are copied in at their mapped indices.
                        MyPhase.ComponentMassFractions[Indx].Value = 0.0;
                    }
                    for (Indx = 0; Indx < nCompsS1; Indx++)
                    {
                        MyPhase.ComponentMassFractions[S1Indices[Indx]].Value = S1MyPhase.ComponentMassFractions[Indx].Value;
                    }
                }

                // Load in the new mass flowrate into current stream
                this.MassFlowrate.Value = OverallFlow;

                // if we have had to add a new specie or switch a species
                // to a different position we need to give the stream its
                // own ID
                if (Action != NO_ACTION_NEGATIVE_MASS_FRACTION_OK)
                {
                    // A changed species layout gets a new random ID, so later same-ID shortcuts do
                    // not treat this stream as identical to either input. The ID is not checked
                    // for uniqueness.
                    this.StreamID = FlowStream.rdm.Next();
                }
                if (AllCompFracsHaveSameSign == true)
                {
                    // This throws only after the fractions, flow and ID have already been written,
                    // so the stream keeps the fallback s1 composition.
                    throw new Exception("Bad Merged Stream Composition");
                }

                // Both inputs are cast to the black oil interface. This requires every IFlowStream
                // passed in to implement it as well.
                if (((IBlackOilStream)s1).IsBlackOil || ((IBlackOilStream)s2).IsBlackOil)
                {
                    MergeBOParameters((IBlackOilStream)s1, FlowDir1, (IBlackOilStream)s2, FlowDir2);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("MergeStreamCompositions Failure", ex);
            }
        }

        /// <exclude/>
        /// <summary> This method splits a PT stream onto two streams in an identical way.
        /// This method copies the overall phase onto the two streams.</summary>
        /// <param name="s1"> the first split stream</param>
        /// <param name="s2"> the second split stream</param>
        public void SplitStream(IFlowStream s1, IFlowStream s2)
        {
            // Streams that already share this stream's ID are treated as already split, so nothing
            // is copied.
            if ((StreamID == s1.StreamID) && (StreamID == s2.StreamID))
            {
                return;
            }

            IPhase thisPhase = this.GetPhaseByType(PhaseType.Overall);
            // Each target gets its own clone, so later edits to s1, s2 or this stream do not
            // affect one another through the overall phase. Each target must already hold an
            // overall phase, or the set throws.
            s1.SetPhaseByType(PhaseType.Overall, (IPhase)thisPhase.Clone());
            s2.SetPhaseByType(PhaseType.Overall, (IPhase)thisPhase.Clone());

            // Sharing the ID makes a repeated split with the same targets return at the check
            // above.
            s1.StreamID = s2.StreamID = this.StreamID;
        }


        /// <exclude/>
        ///<summary> This method splits a one phase stream into two one phase streams.
        /// the original stream may be a two phase stream.</summary>
        ///<param name="s"> the two phase stream</param>
        ///<param name="liquidStream"> the splited liquid stream</param>
        ///<param name="vapourStream"> the splited vapour stream</param>
        public void SplitStreamByPhase(IFlowStream s, IFlowStream liquidStream , IFlowStream vapourStream )
        {
            IPhase liquidPhase = null;
            IPhase vapourPhase = null;
            try
            {
                // Each output is cut to one phase, which leaves two list entries: the overall
                // phase and slot 1.
                if (liquidStream == null)
                    liquidStream = new FlowStream(1);
                else
                    liquidStream.NumberOfPhases = 1;
                if (vapourStream == null)
                    vapourStream = new FlowStream(1);
                else
                    vapourStream.NumberOfPhases = 1;

                if (s.NumberOfPhases > 1)
                {
                    liquidPhase = s.CombinedLiquidPhase;
                    IPhase tempPhase = liquidStream.GetPhaseByID(0);
                    // Slot 1 receives the source's own combined liquid phase object itself, while
                    // slot 0 gets only its state parameters, with the vapour fraction forced to 0.
                    liquidStream.SetPhaseByID(1, liquidPhase);
                    liquidPhase.CopyStateParameters(tempPhase);
                    tempPhase.MolarVapourFraction.Value = 0;

                    // This stream's cached combined liquid phase must be non-null here, because
                    // its state is overwritten from the source.
                    s.CombinedLiquidPhase.CopyStateParameters(this.mCombinedLiqPhase);

                    vapourPhase = s.GetPhaseByType(PhaseType.Vapour);
                    IPhase tempVapourPhase = vapourStream.GetPhaseByID(0);
                    // The vapour output follows the same pattern as the liquid one, with the
                    // vapour fraction forced to 1.
                    vapourStream.SetPhaseByID(1, vapourPhase);
                    vapourPhase.CopyStateParameters(tempVapourPhase);
                    tempVapourPhase.MolarVapourFraction.Value = 1.0;
                    // Each output's flow is the source flow times that phase's mass fraction. For
                    // example, 100 × 0.7 = 70 kg/hr of liquid.
                    liquidStream.MassFlowrate.Value = s.MassFlowrate.Value * liquidPhase.MassFraction.Value;
                    vapourStream.MassFlowrate.Value = s.MassFlowrate.Value * vapourPhase.MassFraction.Value;
                }
                else
                    throw new Exception("The stream only has one phase. ");
            }
            catch (Exception ex)
            {
                throw new Exception("SplitStreamByPhase failed. ", ex);
            }

        }

	    /// <exclude/>
	    /// <summary>
		/// This method Clears a Stream to its initialisation values
		///</summary>
        public void Clear()
        {
            try
            {
                // Re-initialising also drops the message log, draws a new random ID and resets all
                // black oil data.
                FlowStreamInit(1);
            }
            catch (Exception x)
            {
                throw x;
            }
        }

	    /// <exclude/>
	    /// <summary>
		/// This method Erases a Stream down to its parts(RealVales) to their valid empty values
		///</summary>
        public void Erase()
        {
            // Erase keeps the existing objects and the phase count, and only blanks their values,
            // unlike Clear.
            massFlowrate.Erase();
            for (int i = 0; i <= NumberOfPhases; i++)
            {
                GetPhaseByID(i).Erase();
            }
        }

        /// <exclude/>
        public virtual void AvarageFlowStream(IFlowStream flowStream1, IFlowStream flowStream2, double localDistance, double totalDistance, bool overrideExistingData)
        {
            try
            {
                IPhase phase1 = null, phase2 = null;
                int i = 0, nPhases = 0;
                // The count includes the overall entry. Both inputs and this stream must hold at
                // least as many phases as flowStream1.
                nPhases = flowStream1.NumberOfPhases + 1;
                for (i = 0; i < nPhases; i++)
                {
                    phase1 = flowStream1.GetPhaseByID(i);
                    phase2 = flowStream2.GetPhaseByID(i);
                    this.GetPhaseByID(i).AvaragePhase(phase1, phase2, localDistance, totalDistance, overrideExistingData);
                }
                // The cached combined liquid phase must be non-null for the inputs and for this
                // stream, or the wrapper exception is thrown.
                this.mCombinedLiqPhase.AvaragePhase(flowStream1.CombinedLiquidPhase, flowStream2.CombinedLiquidPhase, localDistance, totalDistance, overrideExistingData);
            }
            catch (Exception e)
            {
                throw new Exception("AvarageFlowStream failed", e);
            }

        }

        /// <exclude/>
        ///<summary>
        /// This method is used by the Flowstream class constructor, it generates
        /// a new and empty PhasePR.
        /// <param name ="nCompounds">This is the number of compounds to initialise to at creation</param> 
        ///</summary>
        public virtual IPhase GetNewPhase(int nCompounds)
        {
            try
            {
                // A compound count of zero takes the parameterless Phase constructor.
                if (nCompounds == 0)
                    return new Phase();
                else
                    return new Phase(nCompounds);
            }
            catch (Exception x)
            {
                throw x;
            }
        }

        #endregion Methods

        #region IFlowStream Members

        /// <exclude/>
        public IRealValue MassFlowrate
        {
            get
            {
                return massFlowrate;
            }
            set
            {
                massFlowrate = value;
            }
        }

        /// <exclude/>
        ///<summary>
        /// This method finds the phase for a particular ID, should a particular
        /// phase not be present then a null is returned.
        /// Note this property is read / write
        ///<param name="nPhase"> This is the nPhase requested, indexed from 0</param> 
        ///</summary>
        public IPhase GetPhaseByID(int nPhase)
        {
            try
            {
                // An index outside the list is caught, logged when a log is set, and turned into a
                // null return rather than an exception.
                return Phases[nPhase] as IPhase;
            }
            catch (Exception x)
            {
                if (log != null)
                {
                    log.Add(MessageLogType.Error, "Phase " + x.Message);
                }
            }
            return null;
        }

        /// <exclude/>
        ///<summary>
        /// This method searches the flash stream for a particular phase tagged like MyTagPhaseTypeEnumerator
        /// Returns a nil phase if the phase cannot be found otherwise a pointer to a found Phase
        ///<param name="MyTagPhaseTypeEnumerator"> This is the component being requested</param> 
        ///</summary>
        public IPhase GetPhaseByType(PhaseType MyTagPhaseTypeEnumerator)
        {
            int i = 0;

            // Unknown is refused outright, so no phase is ever matched by that type.
            if (MyTagPhaseTypeEnumerator == PhaseType.UnknownPhase)
            {
                if (log != null)
                {
                    log.Add(MessageLogType.Error, "User Loading phase tagged as Unknown");
                }
                return null;
            }
            else
            {
                // The upper bound is inclusive because the list holds nPhases + 1 entries. The
                // first match wins.
                for (i = 0; i <= nPhases; i++)
                {
                    IPhase thisPhase = (Phases[i] as IPhase);
                    if (thisPhase.PhaseType == MyTagPhaseTypeEnumerator)
                        return thisPhase;
                }
            }

            if (log != null)
            {
                log.Add(MessageLogType.Error, "User trying to access non present phase");
            }
            // If no phase matches, the result is null. Callers that dereference it will fail,
            // which in the merge is then wrapped.
            return null;
        }

        /// <exclude/>
        ///<summary>
        /// This property is the combined liquid phase, it will always return
        /// the cached properties should the stream have been solved for CO2
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IPhase CombinedLiquidPhase
        {
            get
            {
                IPhase pCmbLiqPh = this.mCombinedLiqPhase;
                // With no cached phase, the first liquid or aqueous phase after the overall entry
                // is returned directly, and it is not stored in the cache.
                if (pCmbLiqPh == null)
                {
                    for (int i = 0; i < NumberOfPhases; i++)
                    {
                        // The offset of one skips the overall phase at index 0, so this scans
                        // entries 1 to NumberOfPhases.
                        IPhase tmpPhase = GetPhaseByID(i + 1);
                        if ((tmpPhase.PhaseType == PhaseType.Liquid) || (tmpPhase.PhaseType == PhaseType.Aqueous))
                        {
                            pCmbLiqPh = tmpPhase;
                            break;
                        }
                    }
                }
                return pCmbLiqPh;
            }
            set
            {
                this.mCombinedLiqPhase= value;
            }
        }

        /// <exclude/>
        ///<summary>
        /// The read and write property used to set and get current
        /// number of phases in the stream.Also a read only property that gets a pointer to
        /// the combined liquid phase de-facto the vapour - free phase
        ///</summary>
        public int NumberOfPhases
        {
            get
            {
                return nPhases;
            }
            set
            {
                int Currentphasecount = -1;
                int Indx = -1;
                try
                {
                    // nPhases is updated before the list is resized, so it already holds the new
                    // value if a failure occurs during the resize.
                    nPhases = value;
                    Currentphasecount = Phases.Count;
                    //If the arraylist is not of the same size as the number of phases then
                    //we need to remove elements or add additional elements
                    if (Currentphasecount != (nPhases + 1))
                    {
                        if (Currentphasecount > (nPhases + 1))
                        {
                            // Trimming happens from the end, down to nPhases + 1 entries. For
                            // example, 5 entries with a value of 2 leave 3 entries.
                            for (Indx = Currentphasecount - 1; Indx > nPhases; Indx--)
                                Phases.Remove(Phases[Indx]);
                        }
                        else
                        {
                            // Growing starts at Count - 1, so exactly nPhases + 1 - Count empty
                            // phases are appended. For example, 2 entries with a value of 3 add 2
                            // phases.
                            for (Indx = Currentphasecount - 1; Indx < nPhases; Indx++)
                                Phases.Add(GetNewPhase(0));
                        }
                    }
                }
                catch (Exception x)
                {
                    throw new Exception("Failed To Set Number Of Phases", x);
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// The read and write property used to set and get the flowstream flow regime
        ///</summary>
        public string FlowRegime
        {
            get
            {

                return flowRegime;
            }
            set
            {

                flowRegime = value;
            }
        }

        ///<summary>
        ///The read/write Flow regime property for the OilFieldFluids  Flowstreams. Set up for as many different
        ///solution techniques as you wish. Will need support from correlation class.
        ///</summary>
        public string WaterFlowRegime
        {
            get
            {
                return this.WaterflowRegime;
            }
            set
            {
                this.WaterflowRegime = value;
            }
        }

        /// <exclude/>
        ///<summary>
        /// This method is used to set the messagelog onto the stream, which then allows error
        /// messages to be recorded.
        ///<param name ="MymessageLog">A reference to a MessageLog</param>
        ///</summary>
        public void SetMessageLog(ref IMessageLog MymessageLog)
        {
            // FlowStreamInit sets the log back to null, so after Clear or a reset during a merge
            // this must be called again.
            log = MymessageLog;
        }

        /// <exclude/>
        ///<summary>
        /// The read and write property used to set and get the unique identifier of the stream
        ///</summary>
        public int StreamID
        {
            get
            {
                return ID;
            }
            set
            {
                ID = value;
            }
        }

        #endregion

        #region ICloneable Members

        /// <exclude/>
        ///<summary>
        /// This method clones a FlowStream and returns the cloned data to the caller
        ///</summary>
        public virtual object Clone()
        {
            // Black oil streams take the longer copy, which also carries the viscosity points and
            // the black oil values.
            if (IsBlackOil)
                return this.CloneBO();

            // The constructor draws a random ID, and that ID is replaced just below with this
            // stream's ID.
            IFlowStream flowStreamCloned = new FlowStream(nPhases);

            flowStreamCloned.StreamID = ID; //getting all the data from the current stream and storing in the cloned current stream.
            // The mass flow gets a new RealValue built from this one, so the clone does not share
            // that object.
            flowStreamCloned.MassFlowrate = new RealValue(massFlowrate);
            flowStreamCloned.NumberOfPhases = nPhases;

            for (int i = 0; i <= nPhases; i++)
            {
                if (Phases[i] != null)
                {
                    IPhase tempIPhase = (Phases[i] as IPhase);
                    IPhase tempIPhaseClone = (IPhase)tempIPhase.Clone();
                    // Each phase is cloned before it is stored, so the clone's phases are separate
                    // objects.
                    flowStreamCloned.SetPhaseByID(i, tempIPhaseClone);
                }
            }

            flowStreamCloned.FlowRegime = flowRegime;
            // The cached combined liquid phase object is shared between the original and the
            // clone.
            flowStreamCloned.CombinedLiquidPhase = mCombinedLiqPhase; // currently not cloned

            return flowStreamCloned;
        }

        /// <exclude/>
        ///<summary>
        /// This method updates a stream FROM a reference stream
        ///</summary>
        ///<result>
        /// The values of current Flow Stream are updated to the values of refStream. Also if the current
        /// Flow Stream does not have required Phases exceptions are thrown.
        ///</result>
        public virtual void UpdateStreamByValue(IFlowStream refStream)
        {
            int i = RealValue.EMPTY;
            try
            {
                // The ID is copied too, so after an update this stream counts as the same stream
                // as the reference for merges and splits.
                ID = refStream.StreamID;
                massFlowrate.AssignFrom(refStream.MassFlowrate);

                //Check whether the number of phases in this stream and the 
                //reference stream are the same, else update the number of phases.
                NumberOfPhases = refStream.NumberOfPhases;

                // The resize above must run first, because this loop indexes up to the reference's
                // phase count.
                for (i = 0; i <= NumberOfPhases; i++)
                {
                    //call the updatePhaseByValue of the respective Phase. This routine updates Values and not References like before
                    (Phases[i] as IPhase).UpdatePhaseByValue(refStream.GetPhaseByID(i));
                }
                flowRegime = refStream.FlowRegime;
                mCombinedLiqPhase = refStream.GetCmbLiqPhPtr();

                // Black oil data is copied only when the reference is black oil. Otherwise this
                // stream keeps its own black oil values.
                if (((IBlackOilStream)refStream).IsBlackOil)
                    this.UpdateBOStreamByValue((IBlackOilStream)refStream);
                
            }
            catch (Exception x)
            {
                throw new Exception("UpdateStreamByValue Failed", x);
            }

        }

        /// <exclude/>
        public IPhase GetCmbLiqPhPtr()
        {
            return this.mCombinedLiqPhase;
        }

        #endregion

        #region Other Public Methods

        /// <exclude/>
        ///<summary>
        /// This method is used to set the phaseIDth Phase to a different Phase
        ///<param name ="nPhase">This is the ID of the phase to be set (Indx from 0)</param> 
        ///<param name ="refPhase">The new phase </param> 
        ///</summary>
        public void SetPhaseByID(int nPhase, IPhase refPhase)
        {
            // The reference is stored as is, with no copy and no check on the phase type.
            Phases[nPhase] = refPhase;
        }

        /// <exclude/>
        ///<summary>
        /// This method finds the phase for a particular type, and sets the refPhasees values into
        /// the appropriate Phase.
        ///<param name ="phaseType">This is the phase type that you are looking for</param> 
        ///<param name ="refPhase">The new phase that will be set into the stream. Note this phase must have exactly the same number
        ///of components as the appropriate phase in the stream.</param> 
        ///</summary>
        public void SetPhaseByType(PhaseType phaseType, IPhase refPhase)
        {
            if (phaseType != refPhase.PhaseType)
                throw new Exception("Your reference phase does not match the required phase type.");

            bool phaseFound = false;
            for (int i = 0; i < Phases.Count; i++)
            {
                // Every entry of the matching type is replaced, not just the first one.
                if ((Phases[i] as IPhase).PhaseType == phaseType)
                {
                    Phases[i] = refPhase;
                    phaseFound = true;
                }
            }
            if (!phaseFound)
                throw new Exception("Your stream does not contain required phase.");
        }

        /// <exclude/>
        ///<summary>
        /// This method is used to update the ID phase of the stream with values from refPhase.
        ///<param name ="nPhase">This is the ID (indexed from 0) of the phase to be setid</param> 
        ///<param name ="refPhase">The new phase whose values will be copied in to the stream.</param> 
        ///</summary>
        public void SetPhaseValueByID(int nPhase, IPhase refPhase)
        {
            ((IPhase)Phases[nPhase]).UpdatePhaseByValue(refPhase);
        }

        /// <exclude/>
        ///<summary>
        /// This method finds the phase for a particular type, and sets the refPhasees values into
        /// the appropriate Phase.
        ///<param name ="phaseType">This is the phase type that you are looking for</param> 
        ///<param name ="refPhase">The new phase that will be set into the stream. Note this phase must have exactly the same number
        ///of components as the appropriate phase in the stream.</param> 
        ///</summary>
        public void SetPhaseValueByType(PhaseType phaseType, IPhase refPhase)
        {
            if (phaseType != refPhase.PhaseType)
                throw new Exception("Your reference phase does not match the required phase type.");

            bool phaseFound = false;
            for (int i = 0; i < Phases.Count; i++)
            {
                IPhase phase = Phases[i] as IPhase;
                // Values are copied into the existing phase, so outside references to it stay
                // valid.
                if (phase.PhaseType == phaseType)
                {
                    phase.UpdatePhaseByValue(refPhase);
                    phaseFound = true;
                }
            }
            if (!phaseFound)
                throw new Exception("Your stream does not contain required phase.");
        }

        /// <exclude/>
        ///<summary>
        /// This method is used to Initialise the flowstream and set all defaults
        ///<param name ="NoOfPhases">The number of phases to initialise to</param> 
        ///</summary>
        protected void FlowStreamInit(int NoOfPhases)
        {
            int i = RealValue.EMPTY;//KlocwokBug
            try
            {
                // The limit counts phases beyond the overall one, so the list never holds more
                // than 5 entries. This matches its initial capacity.
                if (NoOfPhases > 4)
                {
                    throw new Exception("Cannot Have More Than 4 Equilibrium Phases");
                }
                else
                {
                    // set the default number of phases
                    log = null;
                    nPhases = NoOfPhases;

                    // The shared static generator is used so that IDs drawn in quick succession
                    // differ from each other.
                    ID = FlowStream.rdm.Next();
                    
                    //Generates a new phase list to store the phases
                    Phases = new System.Collections.ArrayList(5);
                    //Keep generating new phases till the number of phases
                    for (i = 0; i <= nPhases; i++)
                    {
                        Phases.Add(GetNewPhase(0));
                    }

                    (Phases[0] as IPhase).PhaseType = PhaseType.Overall;
                    massFlowrate = new RealValue();
                    flowRegime = "";

                    // The black oil values start as new empty RealValues and the flags start
                    // false, so merges treat a fresh stream as not black oil.
                    InitialiseBO(nPhases);
                }
            }
            catch (Exception x)
            {
                throw x;
            }
        }

        #endregion Other Public Methods

        #region protected variables

        /// <exclude/>
        ///<summary>
        /// This is where is reference to the new log class is kept
        ///</summary>
        protected IMessageLog log;

        /// <exclude/>
        ///<summary>
        /// The current number of phases, NOTE ALWAYS BE 1 LEss than the arraylist!!
        ///</summary>
        protected int nPhases; 

        /// <exclude/>
        ///<summary>
        /// This is a unique indentifier for this object, which will be used
        /// by unit operation developer to buid object lists etc
        ///</summary>
        protected int ID;

        /// <exclude/>
        ///<summary>
        /// Handle to the phases - Overal, Liquid..
        ///</summary>
        protected System.Collections.ArrayList Phases;

        /// <exclude/>
        ///<summary>
        /// The Massflow rate of the current stream
        ///</summary>
        protected IRealValue massFlowrate;

        /// <exclude/>
        /// String created to hold flow regime for stream
        protected string flowRegime;

        /// <exclude/>
        protected string WaterflowRegime;

        /// <exclude/>
        ///<summary>
        /// Disposal Flag
        ///</summary>
        protected bool mDisposed;

        /// <exclude/>
        protected BelneLia.Hydraulics.PropertyUtilities.IPhase mCombinedLiqPhase;
        #endregion protected variables

        #region Black Oil private variables

        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilMassFlowrate;  //Oil Phase Mass Flow Rate
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilGravity;  //Oil Phase Gravity
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilViscosityParamA;  //Oil Viscosity Parameter A
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilViscosityParamB;  //Oil Viscosity Parameter B
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilWatsonK;  //Oil Watson K Factor
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilBubblePtCalPressure;  //Oil Calculated bubble point pressure
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilBubblePtCalTemperature;  //Oil Bubble point temperature
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilBubblePtCalSolnGor;  //Oil Solution GOR at bubble pt
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilBubblePtCalFvf;  //Oil Calculated FVF at bubble pt
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilBubblePtCalLiveViscosity;  //Oil viscosity

        private BelneLia.Hydraulics.PropertyUtilities.IRealValue gasMassFlowrate;  //Gas Phase Mass Flow Rate
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue gasGravity;  //Gas Phase Gravity (relative to Air)
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue gasPc;  //Gas Pressure at critical point
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue gasTc;  //Gas Temperature at critical point

        private BelneLia.Hydraulics.PropertyUtilities.IRealValue waterMassFlowrate;  //Water Phase Mass Flow Rate
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue waterGravity;  //Water Phase Gravity

        private BelneLia.Hydraulics.PropertyUtilities.IRealValue userSpecifiedSurfaceTension;  //User Specified Surface Tension

        private int nPoints;  //Number of Viscosity Pressure & Temperature points stored.
        private BelneLia.Hydraulics.PropertyUtilities.RealValueCollection visPoints;  //Dead Oil Viscosities
        private BelneLia.Hydraulics.PropertyUtilities.RealValueCollection temPoints;  //Pressure
        private string visCorrelation;  //Dead Oil Viscosity Correlation

        private bool isBlackOil;  //ture = black oil system
        private bool isUsingLimitedComposition;  //Using limited component

        private BelneLia.Hydraulics.PropertyUtilities.IRealValue producedGOR;  //Produced GOR
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue c7PlusDensity;  //C7+ Density
        private string visEqName;  //Dead Oil Viscosity Equation Name

        private BelneLia.Hydraulics.PropertyUtilities.IRealValue volumeFlowrate;  //Volume Flow Rate
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilVF;  //Oil volume phase fraction
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue gasVF;  //Gas volume phase fraction
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue waterVF;  //Water volume phase fraction
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue oilSV;  //Oil specific volume (1/density)
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue gasSV;  //Gas specific volume (1/density)
        private BelneLia.Hydraulics.PropertyUtilities.IRealValue waterSV;  //Water specific volume (1/density)

        #endregion Black Oil private variables

        #region Black Oil public proporities

        /// <exclude/>
        ///<summary>
        /// Oil mass flow rate of the black oil flowstream.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilMassFlowrate
        {
            get
            {
                try
                {
                    return this.oilMassFlowrate;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    oilMassFlowrate = value;

                    // Any nonzero, non-empty phase flow marks the stream as black oil. Setting
                    // zero later does not clear the flag.
                    if (value.Value != 0.0 && value.Value != RealValue.FEMPTY)
                        isBlackOil = true;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Oil specific mass density of the black oil flowstream. It is also called the API gravity if in a degree unit.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilGravity
        {
            get
            {
                try
                {
                    return this.oilGravity;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    // The empty marker is allowed through. Any other negative value is rejected
                    // before it is stored.
                    if (value.Value != RealValue.FEMPTY)
                    {
                        if (value.Value < 0.0)
                            throw new Exception("The value should not be less than zero.");
                    }
                    oilGravity = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Parameter A in the dead oil viscosity equations
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilViscosityParamA
        {
            get
            {
                try
                {
                    return this.oilViscosityParamA;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    oilViscosityParamA = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Parameter B in the dead oil viscosity equations
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilViscosityParamB
        {
            get
            {
                try
                {
                    return this.oilViscosityParamB;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    oilViscosityParamB = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// This is the Watson K factor that is used to characterise the oil.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilWatsonK
        {
            get
            {
                try
                {
                    return this.oilWatsonK;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    oilWatsonK = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// This is calculated by the calculation routines for oil bubble point pressure at flowstream pressure.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilBubblePtCalPressure
        {
            get
            {
                try
                {
                    return this.oilBubblePtCalPressure;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    if (value.Value != RealValue.FEMPTY)
                    {
                        if (value.Value < 0.0)
                            throw new Exception("The value should not be less than zero.");
                    }

                    oilBubblePtCalPressure = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Oil bubble point temperature, calculated by the calculation routines.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilBubblePtCalTemperature
        {
            get
            {
                try
                {
                    return this.oilBubblePtCalTemperature;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    if (value.Value != RealValue.FEMPTY)
                    {
                        if (value.Value < 0.0)
                            throw new Exception("The value should not be less than zero.");
                    }

                    oilBubblePtCalTemperature = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Solution GOR of the oil at its bub point. It is calculated by the calculation routines.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilBubblePtCalSolnGor
        {
            get
            {
                try
                {
                    return this.oilBubblePtCalSolnGor;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    oilBubblePtCalSolnGor = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// FVF of the oil at its bubble point. It is calculated by the calculation routine.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilBubblePtCalFvf
        {
            get
            {
                try
                {
                    return this.oilBubblePtCalFvf;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    oilBubblePtCalFvf = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Viscosity of the oil at its bubble point and oil mass flow rate and viscosity correlation.
        /// It is calculated by the calculation routines.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilBubblePtCalLiveViscosity
        {
            get
            {
                try
                {
                    return this.oilBubblePtCalLiveViscosity;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    oilBubblePtCalLiveViscosity = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Gas mass flow rate of the black oil flowstream.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue GasMassFlowrate
        {
            get
            {
                try
                {
                    return this.gasMassFlowrate;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    gasMassFlowrate = value;

                    if (value.Value != 0.0 && value.Value != RealValue.FEMPTY)
                        isBlackOil = true;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Gas specific mass density of the black oil flowstream, which is defined relative to density of air.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue GasGravity
        {
            get
            {
                try
                {
                    return this.gasGravity;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    if (value.Value != RealValue.FEMPTY)
                    {
                        if (value.Value < 0.0)
                            throw new Exception("The value should not be less than zero.");
                    }

                    gasGravity = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Pressure at critical point of gas
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue GasPc
        {
            get
            {
                try
                {
                    return this.gasPc;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    if (value.Value != RealValue.FEMPTY)
                    {
                        if (value.Value < 0.0)
                            throw new Exception("The value should not be less than zero.");
                    }

                    gasPc = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Temperature at critical point of gas
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue GasTc
        {
            get
            {
                try
                {
                    return this.gasTc;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    if (value.Value != RealValue.FEMPTY)
                    {
                        if (value.Value < 0.0)
                            throw new Exception("The value should not be less than zero.");
                    }

                    gasTc = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Water mass flow rate of the black oil flowstream.
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue WaterMassFlowrate
        {
            get
            {
                try
                {
                    return this.waterMassFlowrate;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    waterMassFlowrate = value;

                    if (value.Value != 0.0 && value.Value != RealValue.FEMPTY)
                        isBlackOil = true;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Water specific mass density of the black oil flowstream, which is defined relative to 15.5556 C (60 F) .
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue WaterGravity
        {
            get
            {
                try
                {
                    return this.waterGravity;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    if (value.Value != RealValue.FEMPTY)
                    {
                        if (value.Value < 0.0)
                            throw new Exception("The value should not be less than zero.");
                    }

                    waterGravity = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// User specified oil surface tension
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue UserSpecifiedSurfaceTension
        {
            get
            {
                try
                {
                    return this.userSpecifiedSurfaceTension;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    userSpecifiedSurfaceTension = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        ///  Number of Viscosity Pressure & Temperature points stored.
        ///</summary>
        public int NumberOfViscosityPoints
        {
            get
            {
                try
                {
                    return nPoints;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    // A value of -32767 is allowed through as a special marker, and the loop then
                    // adds no points.
                    if (value != RealValue.EMPTY && value < 0)
                    {
                        throw new Exception("The value should not be less than zero.");
                    }
                    else
                    {
                        this.nPoints = value;
                        // Setting the count replaces both collections with zero-filled ones, so
                        // any earlier points are lost. Set the count first, then fill the values.
                        this.visPoints = new RealValueCollection();
                        this.temPoints = new RealValueCollection();

                        for (int i = 0; i < value; i++)
                        {
                            this.visPoints.Add(new RealValue(0.0));
                            this.temPoints.Add(new RealValue(0.0));
                        }
                    }
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// the ith point of the dead oil viscosity in the range of 0 ~ nPoints -1
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue ViscosityPointValue(int index)
        {
            try
            {
                // The check rejects indices from nPoints upward, with the valid range being 0 to
                // nPoints - 1.
                if (index >= this.nPoints)
                    throw new System.ArgumentOutOfRangeException("index", index.ToString(), " is out of range " + nPoints.ToString() + " - 1");
                else
                    return visPoints.Item(index);
            }
            catch (Exception x)
            {
                throw x;
            }
        }
        
        /// <exclude/>
        ///<summary>
        /// the ith pressure point of the dead oil viscosity in the range of 0 ~ nPoints -1
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue TemperatureAtViscosityPoint(int index)
        {
            try
            {
                if (index >= this.nPoints)
                    throw new System.ArgumentOutOfRangeException("index", index.ToString(), " is out of range " + nPoints.ToString() + " - 1");
                else
                    return temPoints.Item(index);
            }
            catch (Exception x)
            {
                throw x;
            }
        }

        /// <exclude/>
        ///<summary>
        /// the dead oil viscosity correlation name.
        ///</summary>
        public string DeadOilViscosityCorrelation
        {
            get
            {
                try
                {
                    return this.visCorrelation;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    visCorrelation = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// a Boolean value ( = true ) if it is a black oil stream, ( = false ) if it is 
        /// not a black oil stream.
        ///</summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public bool IsBlackOil
        {
            get
            {
                try
                {
                    // The flag latches: once any phase flow is positive it stays true, even if the
                    // flows drop to zero afterwards.
                    if (this.oilMassFlowrate.Value > 0.0 || this.waterMassFlowrate.Value > 0.0 ||
                            this.gasMassFlowrate.Value > 0.0)
                        isBlackOil = true;

                    return isBlackOil;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// a Boolean value ( = true ) if a limited set of components is used to characterise gas phase.
        ///=false if the user entered compositions are not used.
        ///</summary>
        public bool IsUsingLimitedComposition
        {
            get
            {
                try
                {
                    return isUsingLimitedComposition;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    isUsingLimitedComposition = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// Produced GOR
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue ProducedGOR
        {
            get
            {
                try
                {
                    return producedGOR;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    producedGOR = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }
                
        /// <exclude/>
        ///<summary>
        /// C7+ Density, 
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue C7PlusDensity
        {
            get
            {
                try
                {
                    return c7PlusDensity;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    c7PlusDensity = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }
        

        /// <exclude/>
        ///<summary>
        /// the dead oil viscosity equation name.
        ///</summary>
        public string OilViscosityEquationName
        {
            get
            {
                try
                {
                    return this.visEqName;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    visEqName = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// volume flow rate
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue VolumeFlowrate
        {
            get
            {
                try
                {
                    return this.volumeFlowrate;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    volumeFlowrate = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// oil volume fraction
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilVolumeFraction
        {
            get
            {
                try
                {
                    return this.oilVF;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    oilVF = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// gas volume fraction
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue GasVolumeFraction
        {
            get
            {
                try
                {
                    return this.gasVF;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    gasVF = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// water volume fraction
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue WaterVolumeFraction
        {
            get
            {
                try
                {
                    return this.waterVF;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    waterVF = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// oil specific volume (1/density)
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue OilSpecificVolume
        {
            get
            {
                try
                {
                    return this.oilSV;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    oilSV = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// gas specific volume (1/density)
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue GasSpecificVolume
        {
            get
            {
                try
                {
                    return this.gasSV;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    gasSV = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        /// <exclude/>
        ///<summary>
        /// water specific volume (1/density)
        ///</summary>
        public BelneLia.Hydraulics.PropertyUtilities.IRealValue WaterSpecificVolume
        {
            get
            {
                try
                {
                    return this.waterSV;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            set
            {
                try
                {
                    waterSV = value;
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
        }

        #endregion Black Oil public proporities


        #region Black Oil public methods

        /// <exclude/>
        /// <summary>
        /// Copy the composition of the refStream into the current stream.
        /// </summary>
        /// <param name="refStream"></param>
        public void CopyStreamComposition(IFlowStream refStream)
        {
            IPhase tempPhase = null;
            IPhase refPhase = null;
            
            try
            {
                // Get the overall phase
                tempPhase = (Phases[0] as IPhase);
                refPhase = refStream.GetPhaseByType(PhaseType.Overall);
                IComponent tempComp = null;

                // With matching counts, the components are overwritten in place. Otherwise the
                // list is rebuilt. In both cases the mole fractions follow the reference's order.
                if (tempPhase.NumberOfCompounds == refPhase.NumberOfCompounds)
                { // Copy composition only
                    for (int i = 0; i < refPhase.NumberOfCompounds; i++)
                    {
                        tempComp = refPhase.GetComponent(i);
                        tempPhase.SetComponentValues(i, tempComp.ID, tempComp.Name, tempComp.MolecularWeight.Value);
                        tempPhase.ComponentMoleFractions[i].Value = refPhase.ComponentMoleFractions[i].Value;
                    }
                }
                else
                {
                    tempPhase.RemoveAllComponents();
                    for (int i = 0; i < refPhase.NumberOfCompounds; i++)
                    {
                        tempComp = refPhase.GetComponent(i);
                        tempPhase.AddNewComponent(tempComp.ID, tempComp.Name, tempComp.MolecularWeight.Value);
                        tempPhase.ComponentMoleFractions[i].Value = refPhase.ComponentMoleFractions[i].Value;
                    }
                }

                // The type is reasserted because index 0 must stay the overall phase.
                tempPhase.PhaseType = PhaseType.Overall;

                if (((IBlackOilStream)refStream).IsBlackOil)
                    this.UpdateBOStreamByValue((IBlackOilStream)refStream);
                
            }
            catch (Exception e)
            {
                throw new Exception("CopyStreamComposition failed.", e);
            }
        }

        /// <exclude/>
        /// <summary>
        /// Copy the black oil data and composition of the refStream into the current stream.
        /// The phase paramaters and values are copied.
        /// </summary>
        /// <param name="refStream"></param>
        public void CopyBlackOilParameters(IBlackOilStream refStream)
        {
            double ratioOfFlowrates = 1.0;

            try
            {
                // An empty flow adopts the reference flow at a ratio of 1. A zero reference flow
                // also leaves the ratio at 1.
                if (this.massFlowrate.Value == RealValue.FEMPTY)
                {
                    ratioOfFlowrates = 1.0;
                    this.massFlowrate.Value = refStream.MassFlowrate.Value;
                }
                else if (refStream.MassFlowrate.Value != 0.0)
                {
                    // Only the flows are scaled, while gravities and the other parameters are
                    // copied unchanged. For example, this stream at 50 and the reference at 200
                    // give a ratio of 0.25, so 80 kg/hr of oil becomes 20.
                    ratioOfFlowrates = System.Math.Abs(this.massFlowrate.Value / refStream.MassFlowrate.Value);
                }

                this.OilMassFlowrate.Value = refStream.OilMassFlowrate.Value * ratioOfFlowrates;
                this.OilGravity.Value = refStream.OilGravity.Value;
                this.OilViscosityParamA.Value = refStream.OilViscosityParamA.Value;
                this.OilViscosityParamB.Value = refStream.OilViscosityParamB.Value;
                this.OilWatsonK.Value = refStream.OilWatsonK.Value;
                this.OilBubblePtCalPressure.Value = refStream.OilBubblePtCalPressure.Value;
                this.OilBubblePtCalTemperature.Value = refStream.OilBubblePtCalTemperature.Value;
                this.OilBubblePtCalSolnGor.Value = refStream.OilBubblePtCalSolnGor.Value;
                this.OilBubblePtCalFvf.Value = refStream.OilBubblePtCalFvf.Value;
                this.OilBubblePtCalLiveViscosity.Value = refStream.OilBubblePtCalLiveViscosity.Value;

                this.GasMassFlowrate.Value = refStream.GasMassFlowrate.Value * ratioOfFlowrates;
                this.GasGravity.Value = refStream.GasGravity.Value;
                this.GasPc.Value = refStream.GasPc.Value;
                this.GasTc.Value = refStream.GasTc.Value;

                this.WaterMassFlowrate.Value = refStream.WaterMassFlowrate.Value * ratioOfFlowrates;
                this.WaterGravity.Value = refStream.WaterGravity.Value;

                this.UserSpecifiedSurfaceTension.Value = refStream.UserSpecifiedSurfaceTension.Value;

                visCorrelation = refStream.DeadOilViscosityCorrelation;
                // The flag is copied outright here, unlike the setters, which only ever set it to
                // true.
                isBlackOil = refStream.IsBlackOil;
                isUsingLimitedComposition = refStream.IsUsingLimitedComposition;

                this.ProducedGOR.Value = refStream.ProducedGOR.Value;
                this.C7PlusDensity.Value = refStream.C7PlusDensity.Value;

                visEqName = refStream.OilViscosityEquationName;

                this.VolumeFlowrate.Value = refStream.VolumeFlowrate.Value * ratioOfFlowrates;
                this.OilVolumeFraction.Value = refStream.OilVolumeFraction.Value;
                this.GasVolumeFraction.Value = refStream.GasVolumeFraction.Value;
                this.WaterVolumeFraction.Value = refStream.WaterVolumeFraction.Value;
                this.OilSpecificVolume.Value = refStream.OilSpecificVolume.Value;
                this.GasSpecificVolume.Value = refStream.GasSpecificVolume.Value;
                this.WaterSpecificVolume.Value = refStream.WaterSpecificVolume.Value;

                // The composition is copied only for limited-composition references.
                if (refStream.IsUsingLimitedComposition)
                {
                    IPhase tempPhase = null;
                    IPhase refPhase = null;

                    // Get the overall phase
                    tempPhase = (Phases[0] as IPhase);
                    refPhase = refStream.GetPhaseByType(PhaseType.Overall);
                    IComponent tempComp = null;

                    if (tempPhase.NumberOfCompounds == refPhase.NumberOfCompounds)
                    { // Copy composition only
                        for (int i = 0; i < refPhase.NumberOfCompounds; i++)
                        {
                            tempComp = refPhase.GetComponent(i);
                            tempPhase.SetComponentValues(i, tempComp.ID, tempComp.Name, tempComp.MolecularWeight.Value);
                            tempPhase.ComponentMoleFractions[i].Value = refPhase.ComponentMoleFractions[i].Value;
                        }
                    }
                    else
                    {
                        tempPhase.RemoveAllComponents();
                        for (int i = 0; i < refPhase.NumberOfCompounds; i++)
                        {
                            tempComp = refPhase.GetComponent(i);
                            tempPhase.AddNewComponent(tempComp.ID, tempComp.Name, tempComp.MolecularWeight.Value);
                            tempPhase.ComponentMoleFractions[i].Value = refPhase.ComponentMoleFractions[i].Value;
                        }
                    }

                    tempPhase.PhaseType = PhaseType.Overall;
                }
            }
            catch (Exception x)
            {
                throw x;
            }
        }

        #endregion Black Oil public methods

        #region Black Oil Private methods

        /// <summary>
        ///</summary>
        ///<result>
        /// A new object will be created with the exact copy of the values of this flowstream
        /// This new FlowStream object will then be returned.
        ///</result>
        private object CloneBO()
        {
            IBlackOilStream flowStreamCloned = new FlowStream(nPhases);

            flowStreamCloned.StreamID = ID;
            flowStreamCloned.MassFlowrate = new RealValue(massFlowrate);
            flowStreamCloned.NumberOfPhases = nPhases;

            for (int i = 0; i <= nPhases; i++)
            {
                if (Phases[i] != null)
                {
                    IPhase tempIPhase = (Phases[i] as IPhase);
                    IPhase tempIPhaseClone = (IPhase)tempIPhase.Clone();
                    flowStreamCloned.SetPhaseByID(i, tempIPhaseClone);
                }
            }

            flowStreamCloned.FlowRegime = flowRegime;
            flowStreamCloned.CombinedLiquidPhase = mCombinedLiqPhase; // currently not cloned

            flowStreamCloned.OilMassFlowrate.Value = oilMassFlowrate.Value;
            flowStreamCloned.OilGravity.Value = oilGravity.Value;
            flowStreamCloned.OilViscosityParamA.Value = oilViscosityParamA.Value;
            flowStreamCloned.OilViscosityParamB.Value = oilViscosityParamB.Value;
            flowStreamCloned.OilWatsonK.Value = oilWatsonK.Value;
            flowStreamCloned.OilBubblePtCalPressure.Value = oilBubblePtCalPressure.Value;
            flowStreamCloned.OilBubblePtCalTemperature.Value = oilBubblePtCalTemperature.Value;
            flowStreamCloned.OilBubblePtCalSolnGor.Value = oilBubblePtCalSolnGor.Value;
            flowStreamCloned.OilBubblePtCalFvf.Value = oilBubblePtCalFvf.Value;
            flowStreamCloned.OilBubblePtCalLiveViscosity.Value = oilBubblePtCalLiveViscosity.Value;

            flowStreamCloned.GasMassFlowrate.Value = gasMassFlowrate.Value;
            flowStreamCloned.GasGravity.Value = gasGravity.Value;
            flowStreamCloned.GasPc.Value = gasPc.Value;
            flowStreamCloned.GasTc.Value = gasTc.Value;

            flowStreamCloned.WaterMassFlowrate.Value = waterMassFlowrate.Value;
            flowStreamCloned.WaterGravity.Value = waterGravity.Value;

            flowStreamCloned.UserSpecifiedSurfaceTension.Value = userSpecifiedSurfaceTension.Value;

            // The count must be set before the copy loop, because setting it creates the clone's
            // point collections.
            flowStreamCloned.NumberOfViscosityPoints = this.nPoints;
            for (int i = 0; i < nPoints; i++)
            {
                flowStreamCloned.ViscosityPointValue(i).Value = this.visPoints.Item(i).Value;
                flowStreamCloned.TemperatureAtViscosityPoint(i).Value = this.temPoints.Item(i).Value;
            }
            flowStreamCloned.DeadOilViscosityCorrelation = visCorrelation;

            flowStreamCloned.IsUsingLimitedComposition = isUsingLimitedComposition;

            flowStreamCloned.ProducedGOR.Value = this.producedGOR.Value;
            flowStreamCloned.C7PlusDensity.Value = this.c7PlusDensity.Value;

            flowStreamCloned.VolumeFlowrate.Value = this.volumeFlowrate.Value;
            flowStreamCloned.OilVolumeFraction.Value = this.oilVF.Value;
            flowStreamCloned.GasVolumeFraction.Value = this.gasVF.Value;
            flowStreamCloned.WaterVolumeFraction.Value = this.waterVF.Value;
            flowStreamCloned.OilSpecificVolume.Value = this.oilSV.Value;
            flowStreamCloned.GasSpecificVolume.Value = this.gasSV.Value;
            flowStreamCloned.WaterSpecificVolume.Value = this.waterSV.Value;

            return flowStreamCloned;
        }

        /// <summary>
        ///</summary>
        ///<result>
        /// Initalisation of Black Oil parameters.
        ///</result>
        private void InitialiseBO(int NoOfPhases)
        {
            try
            {
                this.oilMassFlowrate = new RealValue();
                this.oilGravity = new RealValue();
                this.oilViscosityParamA = new RealValue();
                this.oilViscosityParamB = new RealValue();
                this.oilWatsonK = new RealValue();
                this.oilBubblePtCalPressure = new RealValue();
                this.oilBubblePtCalTemperature = new RealValue();
                this.oilBubblePtCalSolnGor = new RealValue();
                this.oilBubblePtCalFvf = new RealValue();
                this.oilBubblePtCalLiveViscosity = new RealValue();

                this.gasMassFlowrate = new RealValue();
                this.gasGravity = new RealValue();
                this.gasPc = new RealValue();
                this.gasTc = new RealValue();

                this.waterMassFlowrate = new RealValue();
                this.waterGravity = new RealValue();

                this.userSpecifiedSurfaceTension = new RealValue();

                this.visCorrelation = null;

                isBlackOil = false;
                isUsingLimitedComposition = false;

                this.producedGOR = new RealValue();
                this.c7PlusDensity = new RealValue();
                this.visEqName = null;

                this.volumeFlowrate = new RealValue();
                this.oilVF = new RealValue();
                this.gasVF = new RealValue();
                this.waterVF = new RealValue();
                this.oilSV = new RealValue();
                this.gasSV = new RealValue();
                this.waterSV = new RealValue();
            }
            catch (Exception x)
            {
                throw x;
            }
        }

        /// <summary>
        ///</summary>
        ///<result>
        /// Update the Black Oil Stream by references.
        ///</result>
        private void UpdateBOStreamByValue(IBlackOilStream refStream)
        {
            try
            {
                this.oilMassFlowrate.Value = refStream.OilMassFlowrate.Value;
                this.oilGravity.Value = refStream.OilGravity.Value;
                this.oilViscosityParamA.Value = refStream.OilViscosityParamA.Value;
                this.oilViscosityParamB.Value = refStream.OilViscosityParamB.Value;
                this.oilWatsonK.Value = refStream.OilWatsonK.Value;
                this.oilBubblePtCalPressure.Value = refStream.OilBubblePtCalPressure.Value;
                this.oilBubblePtCalTemperature.Value = refStream.OilBubblePtCalTemperature.Value;
                this.oilBubblePtCalSolnGor.Value = refStream.OilBubblePtCalSolnGor.Value;
                this.oilBubblePtCalFvf.Value = refStream.OilBubblePtCalFvf.Value;
                this.oilBubblePtCalLiveViscosity.Value = refStream.OilBubblePtCalLiveViscosity.Value;

                this.gasMassFlowrate.Value = refStream.GasMassFlowrate.Value;
                this.gasGravity.Value = refStream.GasGravity.Value;
                this.gasPc.Value = refStream.GasPc.Value;
                this.gasTc.Value = refStream.GasTc.Value;

                this.waterMassFlowrate.Value = refStream.WaterMassFlowrate.Value;
                this.waterGravity.Value = refStream.WaterGravity.Value;

                this.userSpecifiedSurfaceTension.Value = refStream.UserSpecifiedSurfaceTension.Value;

                // The count is set first, which rebuilds the collections. The loop then fills
                // values the clone's collections did not have before.
                this.NumberOfViscosityPoints = refStream.NumberOfViscosityPoints;
                for (int i = 0; i < nPoints; i++)
                {
                    this.visPoints.Item(i).Value = refStream.ViscosityPointValue(i).Value;
                    this.temPoints.Item(i).Value = refStream.TemperatureAtViscosityPoint(i).Value;
                }
                this.visCorrelation = refStream.DeadOilViscosityCorrelation;

                this.isUsingLimitedComposition = refStream.IsUsingLimitedComposition;

                this.producedGOR.Value = refStream.ProducedGOR.Value;
                this.c7PlusDensity.Value = refStream.C7PlusDensity.Value;

                // The stream is marked as black oil unconditionally, because this is only called
                // when the reference is black oil.
                this.isBlackOil = true;

                this.volumeFlowrate.Value = refStream.VolumeFlowrate.Value;
                this.oilVF.Value = refStream.OilVolumeFraction.Value;
                this.gasVF.Value = refStream.GasVolumeFraction.Value;
                this.waterVF.Value = refStream.WaterVolumeFraction.Value;
                this.oilSV.Value = refStream.OilSpecificVolume.Value;
                this.gasSV.Value = refStream.GasSpecificVolume.Value;
                this.waterSV.Value = refStream.WaterSpecificVolume.Value;
            }
            catch (Exception x)
            {
                throw new Exception("Update Black Oil Stream by Value failed.", x);
            }
        }

        /// <exclude/>
        private void MergeBOParameters(IBlackOilStream s1, int flowDir1, IBlackOilStream s2, int flowDir2)
        {
            double massFlowrate1 = RealValue.FEMPTY;//KlocwokBug
            double massFlowrate2 = RealValue.FEMPTY;//KlocwokBug
            double overallFlow = RealValue.FEMPTY;//KlocwokBug

            try
            {
                massFlowrate1 = s1.MassFlowrate.Value; // kg/hr
                massFlowrate2 = s2.MassFlowrate.Value;
                // The flows are signed by direction, in the same way as in the composition merge.
                overallFlow = massFlowrate1 * flowDir1 + massFlowrate2 * flowDir2;

                // A stream with zero flow has sign 0, so it only passes this check when paired
                // with another zero-flow stream. That case then goes to the negative-direction
                // test below.
                if (System.Math.Sign(massFlowrate1 * flowDir1) != System.Math.Sign(massFlowrate2 * flowDir2))
                {
                    throw new System.ArgumentException("The two streams must flow on the same direction.");

                }
                else if ((System.Math.Sign(massFlowrate1 * flowDir1) > 0) && (System.Math.Sign(massFlowrate2 * flowDir2) > 0))
                {
                    this.massFlowrate.Value = overallFlow;

                    this.oilMassFlowrate.Value = s1.OilMassFlowrate.Value + s2.OilMassFlowrate.Value;
                    if (this.oilMassFlowrate.Value > 0.0)
                    {
                        // The mixed gravity is the mass-weighted harmonic mean. For example, 60 at
                        // 0.8 and 40 at 0.9 give 100 / (75 + 44.4) = 0.837.
                        this.oilGravity.Value = this.oilMassFlowrate.Value / ((s1.OilMassFlowrate.Value / s1.OilGravity.Value) +
                                                                                (s2.OilMassFlowrate.Value / s2.OilGravity.Value));
                        this.isBlackOil = true;
                    }
                    else
                    {
                        // With no oil flow there is no meaningful gravity, so the value is marked
                        // empty.
                        this.oilGravity.Value = RealValue.FEMPTY;
                    }

                    this.gasMassFlowrate.Value = s1.GasMassFlowrate.Value + s2.GasMassFlowrate.Value;
                    if (this.gasMassFlowrate.Value > 0.0)
                    {
                        this.gasGravity.Value = this.gasMassFlowrate.Value / ((s1.GasMassFlowrate.Value / s1.GasGravity.Value) +
                                                                                (s2.GasMassFlowrate.Value / s2.GasGravity.Value));
                    }
                    else
                    {
                        this.gasGravity.Value = RealValue.FEMPTY;
                    }

                    this.waterMassFlowrate.Value = s1.WaterMassFlowrate.Value + s2.WaterMassFlowrate.Value;
                    if (this.waterMassFlowrate.Value > 0.0)
                    {
                        this.waterGravity.Value = this.waterMassFlowrate.Value / ((s1.WaterMassFlowrate.Value / s1.WaterGravity.Value) +
                                                                                    (s2.WaterMassFlowrate.Value / s2.WaterGravity.Value));
                    }
                    else
                    {
                        this.waterGravity.Value = RealValue.FEMPTY;
                    }

                    double[] x1 = new double[3];
                    double[] x2 = new double[3];
                    // x1 and x2 hold standard volumes: mass divided by gravity times a reference
                    // density. Gas uses the air density and liquids use the water density.
                    x1[0] = s1.GasMassFlowrate.Value / (s1.GasGravity.Value * 1.23031271157076);   // 1.23.. =  AirDensityIAPWS95

                    x1[1] = s1.OilMassFlowrate.Value / (s1.OilGravity.Value * 998.94); // 998.94: Water density at STP is used as a reference density
                    x1[2] = s1.WaterMassFlowrate.Value / (s1.WaterGravity.Value * 998.94);

                    x2[0] = s2.GasMassFlowrate.Value / (s2.GasGravity.Value * 1.23031271157076);   // 1.23.. =  AirDensityIAPWS95

                    x2[1] = s2.OilMassFlowrate.Value / (s2.OilGravity.Value * 998.94); // 998.94: Water density at STP is used as a reference density
                    x2[2] = s2.WaterMassFlowrate.Value / (s2.WaterGravity.Value * 998.94);

                    // Oil standard volumes weight the oil properties below. If both are zero, the
                    // divisions below give NaN.
                    double oilSum = x1[1] + x2[1];

                    if (s1.UserSpecifiedSurfaceTension.Value != RealValue.FEMPTY &&
                            s2.UserSpecifiedSurfaceTension.Value != RealValue.FEMPTY)
                    {
                        // Surface tension is averaged by oil volume. For example, 20 and 30 with
                        // volumes 1 and 3 give 27.5.
                        this.userSpecifiedSurfaceTension.Value = (s1.UserSpecifiedSurfaceTension.Value * x1[1] + s2.UserSpecifiedSurfaceTension.Value * x2[1]) / oilSum;
                    }
                    else
                    {
                        this.userSpecifiedSurfaceTension.Value = RealValue.FEMPTY;
                    }

                    if (s1.OilWatsonK.Value != RealValue.FEMPTY && s2.OilWatsonK.Value != RealValue.FEMPTY)
                    {
                        // The Watson K is mixed through the cube of K times gravity, which is
                        // volume-averaged. The cube root is then divided by the volume-averaged
                        // gravity.
                        double x12 = Math.Pow(s1.OilWatsonK.Value * s1.OilGravity.Value, 3.0);
                        double x22 = Math.Pow(s2.OilWatsonK.Value * s2.OilGravity.Value, 3.0);
                        double x3 = (x1[1] * x12 + x2[1] * x22) / oilSum;
                        double x4 = (x1[1] * s1.OilGravity.Value + x2[1] * s2.OilGravity.Value) / oilSum;
                        this.OilWatsonK.Value = Math.Pow(x3, 1.0 / 3.0) / x4;
                    }
                    else
                    {
                        this.OilWatsonK.Value = RealValue.FEMPTY;
                    }

                    if (s1.OilViscosityParamA.Value != RealValue.FEMPTY &&
                        s1.OilViscosityParamB.Value != RealValue.FEMPTY &&
                        s2.OilViscosityParamA.Value != RealValue.FEMPTY &&
                        s2.OilViscosityParamB.Value != RealValue.FEMPTY)
                    {
                        // The parameters are blended only when both streams carry oil. Otherwise
                        // the oil-bearing stream's parameters are taken unchanged.
                        if (x1[1] > 0.0 && x2[1] > 0.0)
                        {
                            // for General Equation and Eyring Equation
                            string name = s1.OilViscosityEquationName != null ? s1.OilViscosityEquationName : s2.OilViscosityEquationName;
                            double a = 1.0;
                            double b = 0.0;

                            // For these equations, A and B are blended as volume-weighted
                            // geometric means. For example, with equal volumes, A values of 4 and
                            // 9 give 6.
                            if (name == "General Equation" || name == "Eyring Equation")
                            {
                                a = System.Math.Pow(s1.OilViscosityParamA.Value, x1[1] / oilSum) * System.Math.Pow(s2.OilViscosityParamA.Value, x2[1] / oilSum);
                                b = System.Math.Pow(s1.OilViscosityParamB.Value, x1[1] / oilSum) * System.Math.Pow(s2.OilViscosityParamB.Value, x2[1] / oilSum);
                            }
                            else if (name == "ASTM Equation")
                            {
                                // The ASTM blend evaluates each oil at two fixed points on the log
                                // scale, blends those values geometrically, and then refits the
                                // straight line for A and B through the two blended points.
                                double t1 = Math.Log10(560.0);
                                double t2 = Math.Log10(672.0);

                                double u11 = Math.Pow(10.0, s1.OilViscosityParamA.Value - s1.OilViscosityParamB.Value * t1);
                                // The double exponent with a 0.7 offset inverts the log-log form,
                                // and the log-log step below applies it forwards again.
                                u11 = Math.Pow(10.0, u11) - 0.7;

                                double u12 = Math.Pow(10.0, s1.OilViscosityParamA.Value - s1.OilViscosityParamB.Value * t2);
                                u12 = Math.Pow(10.0, u12) - 0.7;

                                double u21 = Math.Pow(10.0, s2.OilViscosityParamA.Value - s2.OilViscosityParamB.Value * t1);
                                u21 = Math.Pow(10.0, u21) - 0.7;

                                double u22 = Math.Pow(10.0, s2.OilViscosityParamA.Value - s2.OilViscosityParamB.Value * t2);
                                u22 = Math.Pow(10.0, u22) - 0.7;

                                double u1 = System.Math.Pow(u11, x1[1] / oilSum) * System.Math.Pow(u21, x2[1] / oilSum);
                                double u2 = System.Math.Pow(u12, x1[1] / oilSum) * System.Math.Pow(u22, x2[1] / oilSum);

                                double v1 = Math.Log10(Math.Log10(u1 + 0.7));
                                double v2 = Math.Log10(Math.Log10(u2 + 0.7));

                                // The slope and intercept come from the two blended points, so the
                                // refitted line passes through both of them.
                                b = (v1 - v2) / (t2 - t1);
                                a = v1 + t1 * b;
                            }

                            this.oilViscosityParamA.Value = a;
                            this.oilViscosityParamB.Value = b;
                            this.OilViscosityEquationName = name;

                            // A blended result has no named correlation, so it is marked as
                            // user-specified coefficients.
                            this.DeadOilViscosityCorrelation = "Specify Coefficients";
                        }
                        else if (x1[1] <= 0.0 && x2[1] > 0.0)
                        {
                            this.oilViscosityParamA.Value = s2.OilViscosityParamA.Value;
                            this.oilViscosityParamB.Value = s2.OilViscosityParamB.Value;
                            this.OilViscosityEquationName = s2.OilViscosityEquationName;

                            this.DeadOilViscosityCorrelation = s2.DeadOilViscosityCorrelation;
                        }
                        else
                        {
                            this.oilViscosityParamA.Value = s1.OilViscosityParamA.Value;
                            this.oilViscosityParamB.Value = s1.OilViscosityParamB.Value;
                            this.OilViscosityEquationName = s1.OilViscosityEquationName;

                            this.DeadOilViscosityCorrelation = s1.DeadOilViscosityCorrelation;
                        }
                    }
                    else
                    {
                        // If any parameter is missing on either side, no blend is attempted and
                        // both parameters are marked empty.
                        this.oilViscosityParamA.Value = RealValue.FEMPTY;
                        this.oilViscosityParamB.Value = RealValue.FEMPTY;

                        this.OilViscosityEquationName = s1.OilViscosityEquationName != null ? s1.OilViscosityEquationName : s2.OilViscosityEquationName;
                        this.DeadOilViscosityCorrelation = s1.DeadOilViscosityCorrelation;
                    }
                }
                else if ((flowDir1 < 0) && (flowDir2 < 0))
                {
                    // If both directions are negative, this stream is rebuilt from s1 alone,
                    // scaled by the ratio of the merged flow to s1's flow.
                    this.CopyStreamComposition(s1);

                    this.massFlowrate.Value = overallFlow;

                    // For example, massFlowrate1 = 100 with overallFlow = -150 gives a ratio of
                    // 1.5.
                    double ratio = Math.Abs(overallFlow / massFlowrate1);

                    this.oilMassFlowrate.Value = s1.OilMassFlowrate.Value * ratio;
                    this.gasMassFlowrate.Value = s1.GasMassFlowrate.Value * ratio;
                    this.waterMassFlowrate.Value = s1.WaterMassFlowrate.Value * ratio;
                }
                else
                {
                    throw new System.ArgumentNullException("Unknown flow direction.");
                }
            }
            catch (Exception x)
            {
                throw new Exception("Merge Black Oil Parameters failed.", x);
            }
        }

        /// <exclude/>
        private void mixingBOStreams(StreamCollection streams, double[] massfrac)
        {
            IBlackOilStream tmpStream = null;
            IPhase tempPhase = null;

            int nStreams = 0;
            bool isTheFirstStreamIsUsingLimitedComposition = false;
            double totalMassFrac = 0.0;
            double oilVolumeSum = 0.0;
            double yi = 0.0;
            int i, j;
            double mFrac = 0.0;
            double massFlowrate = 0.0;
            double newOilMassFrac = 0.0;
            double newGasMassFrac = 0.0;
            double newWaterMassFrac = 0.0;
            double newOilMassFlowrate = 0.0;
            double newGasMassFlowrate = 0.0;
            double newWaterMassFlowrate = 0.0;
            double newOilGravity = 0.0;
            double newGasGravity = 0.0;
            double newWaterGravity = 0.0;

            // used to calcualte limited composition parameters.
            // using FI = MFrac * GasMF * BFi  
            //and Mixcompi =  sum (FI*Xij) / GasMF

            try
            {
                nStreams = streams.Count;
                for (i = 0; i < nStreams; i++)
                {
                    tmpStream = streams.Item(i) as IBlackOilStream;
                    mFrac = massfrac[i];
                    totalMassFrac = totalMassFrac + mFrac;
                    // A stream carrying the whole mix is copied directly, and the method returns
                    // before any later streams or the fraction total are checked.
                    if (System.Math.Abs(mFrac - 1.0) < 0.0001)
                    {
                        this.CopyBlackOilParameters(tmpStream);
                        return;
                    }
                    
                    // Only the first stream decides the limited-composition mode. A later stream
                    // using it when the first does not is rejected.
                    if (tmpStream.IsUsingLimitedComposition)
                    {
                        // To combine several streams, either all streams use the
                        // limited components to charecterise their gas phases
                        // or none of them uses the limited components to charecterise
                        // their gas phases.
                        // If the streams are combined successfully, the resulting stream
                        // will use the limited components to charecterise its gas phase.
                        if (i == 0)
                            isTheFirstStreamIsUsingLimitedComposition = true;
                        else if (!isTheFirstStreamIsUsingLimitedComposition)
                            throw new System.ArgumentException("If using limited composition, all streams should use. ", "streams");
                    }
                }

                // The fractions must sum to 1 within 1e-4. For example, 0.3 and 0.7 pass, while
                // 0.3 and 0.6 throw.
                if (System.Math.Abs(totalMassFrac - 1.0) > 0.0001)
                    throw new System.ArgumentOutOfRangeException("massfrac ", totalMassFrac, " is not equal to 1.0");

                for (i = 0; i < nStreams; i++)
                {
                    tmpStream = streams.Item(i) as IBlackOilStream;
                    massFlowrate = System.Math.Abs(tmpStream.MassFlowrate.Value);
                    // The phase fraction within each stream is weighted by that stream's share of
                    // the mix, giving the mixed phase mass fractions.
                    newOilMassFrac = tmpStream.OilMassFlowrate.Value / massFlowrate * massfrac[i];
                    newGasMassFrac = tmpStream.GasMassFlowrate.Value / massFlowrate * massfrac[i];
                    newWaterMassFrac = tmpStream.WaterMassFlowrate.Value / massFlowrate * massfrac[i];
                    newOilMassFlowrate += newOilMassFrac;
                    newGasMassFlowrate += newGasMassFrac;
                    newWaterMassFlowrate += newWaterMassFrac;

                    // These sums accumulate mass divided by gravity, for the harmonic means below.
                    // A zero gravity on any input gives infinity.
                    newOilGravity += (newOilMassFrac / tmpStream.OilGravity.Value);
                    newGasGravity += (newGasMassFrac / tmpStream.GasGravity.Value);
                    newWaterGravity += (newWaterMassFrac / tmpStream.WaterGravity.Value);
                }

                // The weighted phase fractions must sum to 1, which checks that each input's oil,
                // gas and water flows add up to its total.
                totalMassFrac = newOilMassFlowrate + newGasMassFlowrate + newWaterMassFlowrate;
                if (System.Math.Abs(totalMassFrac - 1.0) > 0.0001)
                    throw new System.ArgumentOutOfRangeException("mass fractions of Phases  ", totalMassFrac, " are not equal to 1.0");

                // The result is scaled by this stream's own flow, which must be set before mixing.
                massFlowrate = System.Math.Abs(this.massFlowrate.Value);
                if (newOilMassFlowrate >= 0.0)
                    this.oilMassFlowrate.Value = newOilMassFlowrate * massFlowrate;
                else
                {
                    this.oilMassFlowrate.Value = RealValue.FEMPTY;
                    throw new System.Exception("Can't calculate oil mass flow rate. ");
                }
                if (newGasMassFlowrate >= 0.0)
                    this.gasMassFlowrate.Value = newGasMassFlowrate * massFlowrate;
                else
                {
                    this.gasMassFlowrate.Value = RealValue.FEMPTY;
                    throw new System.Exception("Can't calculate gas mass flow rate. ");
                }
                if (newWaterMassFlowrate >= 0.0)
                    this.waterMassFlowrate.Value = newWaterMassFlowrate * massFlowrate;
                else
                {
                    this.waterMassFlowrate.Value = RealValue.FEMPTY;
                    throw new System.Exception("Can't calculate water mass flow rate. ");
                }

                // These are mass-weighted harmonic means. For example, oil fractions 0.4 at 0.8
                // and 0.2 at 0.9 give 0.6 / 0.722 = 0.831.
                newOilGravity = newOilMassFlowrate / newOilGravity;
                newGasGravity = newGasMassFlowrate / newGasGravity;
                newWaterGravity = newWaterMassFlowrate / newWaterGravity;
                if (newOilMassFlowrate == 0.0)
                    this.oilGravity.Value = RealValue.FEMPTY;
                else if (newOilGravity >= 0.0)
                    this.oilGravity.Value = newOilGravity;
                else
                {
                    this.oilGravity.Value = RealValue.FEMPTY;
                    throw new System.Exception("Can't calculate oil specfic gravity. ");
                }

                if (newGasMassFlowrate == 0.0)
                    this.gasGravity.Value = RealValue.FEMPTY;
                else if (newGasGravity >= 0.0)
                    this.gasGravity.Value = newGasGravity;
                else
                {
                    this.gasGravity.Value = RealValue.FEMPTY;
                    throw new System.Exception("Can't calculate gas specfic gravity. ");
                }

                if (newWaterMassFlowrate == 0.0)
                    this.waterGravity.Value = RealValue.FEMPTY;
                else if (newWaterGravity >= 0.0)
                    this.waterGravity.Value = newWaterGravity;
                else
                {
                    this.waterGravity.Value = RealValue.FEMPTY;
                    throw new System.Exception("Can't calculate water specfic gravity. ");
                }

                if (isTheFirstStreamIsUsingLimitedComposition)
                {
                    this.isUsingLimitedComposition = true;

                    tempPhase = (Phases[0] as IPhase);
                    totalMassFrac = 0;
                    // The component count comes from this stream's overall phase, and every
                    // input's index 0 must hold at least that many components.
                    double[] sum = new double[tempPhase.NumberOfCompounds];
                    double[] yis = new double[nStreams];

                    massFlowrate = System.Math.Abs(this.massFlowrate.Value);
                    for (i = 0; i < tempPhase.NumberOfCompounds; i++)
                    {
                        sum[i] = 0;
                        for (j = 0; j < nStreams; j++)
                        {
                            tmpStream = streams.Item(j) as IBlackOilStream;
                            // This is each stream's gas mass flow within the mix, so the
                            // components are weighted by gas flow only.
                            yis[j] = massFlowrate * massfrac[j] * tmpStream.GasMassFlowrate.Value / System.Math.Abs(tmpStream.MassFlowrate.Value);
                            yi = tmpStream.GetPhaseByID(0).ComponentMassFractions[i].Value;
                            // A negative component fraction indicates an unset value and stops the
                            // mix.
                            if (yi < 0.0)
                                throw new System.ArgumentOutOfRangeException("Component Mass Fraction " + i.ToString(), yi, " has not been set properly. ");
                        
                            sum[i] += yis[j] * yi;
                        }

                        // Dividing by the mixed gas flow normalises the fractions, and they must
                        // then sum to 1 within 1e-3.
                        tempPhase.ComponentMassFractions[i].Value = sum[i] / this.gasMassFlowrate.Value;
                        totalMassFrac = totalMassFrac + sum[i] / this.gasMassFlowrate.Value;

                    }

                    if (Math.Abs(totalMassFrac - 1.0) > 0.001)
                        throw new System.Exception("The sum of component mass fractions is not equal to one. Sum = " + totalMassFrac.ToString());
                
                }
                else
                {
                    this.IsUsingLimitedComposition = false;
                }

                // These are used to calcualte non-limited composition parameters.
                // using FI = MFrac * GasMF * BFi  
                //and Mixcompi =  sum (FI*Xij) / GasMF
 
                double[] oilVolumes = new double[nStreams];
                double[,] pids = new double[nStreams, 2];
                oilVolumeSum = 0.0;

                for (i = 0; i < nStreams; i++)
                {
                    tmpStream = streams.Item(i) as IBlackOilStream;
                    // This is each stream's oil standard volume within the mix, as mass over
                    // gravity times the water reference density.
                    oilVolumes[i] = tmpStream.OilMassFlowrate.Value / (System.Math.Abs(tmpStream.MassFlowrate.Value)) * massfrac[i] * System.Math.Abs(this.massFlowrate.Value) / (tmpStream.OilGravity.Value * 998.94);
                    oilVolumeSum += oilVolumes[i];

                }

                double mixSigma = 0.0;
                double mixAlpha = 0.0;
                double mixB = 1.0;
                double mixC = 0.0;
                double astmLowProduct = 1.0;
                double astmHighProduct = 1.0;
                // After the loops, tmpStream is the last stream, so the last stream's equation
                // name decides the blend for all of them.
                string visEqName = tmpStream.OilViscosityEquationName;
                // mixC starts at 1 only for the geometric-product equations. For ASTM it is
                // recomputed below, and for other names it stays 0 while mixB stays 1.
                if (visEqName == "General Equation" || visEqName == "Eyring Equation")
                    mixC = 1.0;

                double t1 = System.Math.Log10(560.0);
                double t2 = System.Math.Log10(672.0);

                for (i = 0; i < nStreams; i++)
                {
                    tmpStream = streams.Item(i) as IBlackOilStream;

                    mixSigma += tmpStream.UserSpecifiedSurfaceTension.Value * oilVolumes[i];
                    mixAlpha += Math.Pow(tmpStream.OilWatsonK.Value * tmpStream.OilGravity.Value, 3.0) * oilVolumes[i];

                    if (visEqName == "General Equation" || visEqName == "Eyring Equation")
                    {
                        // The exponents are volume shares that sum to 1, so the products are
                        // volume-weighted geometric means.
                        mixB *= System.Math.Pow(tmpStream.OilViscosityParamA.Value, oilVolumes[i] / oilVolumeSum);
                        mixC *= System.Math.Pow(tmpStream.OilViscosityParamB.Value, oilVolumes[i] / oilVolumeSum);
                    }
                    else if (visEqName == "ASTM Equation")
                    {

                        pids[i, 0] = Math.Pow(10.0, tmpStream.OilViscosityParamA.Value - tmpStream.OilViscosityParamB.Value * t1);
                        pids[i, 0] = Math.Pow(10.0, pids[i, 0]) - 0.7;

                        pids[i, 1] = Math.Pow(10.0, tmpStream.OilViscosityParamA.Value - tmpStream.OilViscosityParamB.Value * t2);
                        pids[i, 1] = Math.Pow(10.0, pids[i, 1]) - 0.7;

                        // ASTM values are blended geometrically at the two reference points and
                        // refitted to a line after the loop.
                        astmLowProduct *= System.Math.Pow(pids[i, 0], oilVolumes[i] / oilVolumeSum);
                        astmHighProduct *= System.Math.Pow(pids[i, 1], oilVolumes[i] / oilVolumeSum);
                    }
                }

                mixSigma = mixSigma / oilVolumeSum;
                mixAlpha = mixAlpha / oilVolumeSum;
                this.userSpecifiedSurfaceTension.Value = mixSigma;
                // This uses the mixed oil gravity set above. It must therefore run after the
                // gravity calculation.
                this.oilWatsonK.Value = Math.Pow(mixAlpha, 1.0 / 3.0) / this.oilGravity.Value;

                if (visEqName == "ASTM Equation")
                {
                    double u1 = Math.Log10(Math.Log10(astmLowProduct + 0.7));
                    double u2 = Math.Log10(Math.Log10(astmHighProduct + 0.7));
                    mixC = (u1 - u2) / (t2 - t1);
                    mixB = u1 + t1 * mixC;
                }

                this.oilViscosityParamA.Value = mixB;
                this.oilViscosityParamB.Value = mixC;
                this.OilViscosityEquationName = visEqName;

                this.DeadOilViscosityCorrelation = "Specify Coefficients";

            }
            catch (Exception mixingException)
            {
                throw new System.Exception("mixing black oil streams failed. ", mixingException);
            }
        }

        #endregion Black Oil Private methods

        protected static System.Random rdm = new System.Random();
	}
}
