/*
 * Holds the state of one fluid phase: a list of components with two matching fraction lists (mass
 * and mole), a phase type, and a set of IRealValue thermodynamic and transport properties. Each
 * mass-fraction entry is built with a callback to UpdateMoleFractions and each mole-fraction entry
 * with one to UpdateMassFractions, so setting one list recomputes the other and then the mixture
 * molecular weight. The components list and both fraction lists share index positions, and the add
 * methods check that their counts stay equal. PhaseInit allocates a fresh value object for every
 * property; the copy constructor, UpdatePhaseByValue and CopyStateParameters move data between
 * phases, and AvaragePhase interpolates between two of them.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using BelneLia.Components.Utilities;

 namespace BelneLia.Hydraulics.PropertyUtilities {

   /// <summary>
   /// ClassInterfaceType.None generates no automatic class interface, so COM clients reach this
   /// class through the interfaces it implements, IPhase among them; the ProgId is the name COM
   /// clients use to create it.
   /// </summary>
   [ClassInterface(ClassInterfaceType.None),
   Guid("F1CD29B2-13B7-4141-ACFC-9A2C9B13A3CB"),
   ProgId("Utility.Phase")]

   public class Phase : IPhase , ICloneable, IDisposable {

      /// <summary>
      /// Index i here, in cmpmassfractions and in cmpmolefractions always refers to the same
      /// compound, so the three lists must grow and shrink together.
      /// </summary>
      private ArrayList components=null;
      /// <summary>
      /// Setting an entry here runs UpdateMoleFractions, which rewrites cmpmolefractions from these
      /// values.
      /// </summary>
      private IFractionList cmpmassfractions=null;
      /// <summary>
      /// Setting an entry here runs UpdateMassFractions, which rewrites cmpmassfractions from these
      /// values.
      /// </summary>
      private IFractionList cmpmolefractions=null;
      private IRealValue conductivity = null;
      private IRealValue cp = null;
      private IRealValue criticalpressure = null;
      private IRealValue cv = null;
      private IRealValue density = null;
      private IRealValue enthalpy = null;
      private IRealValue entropy = null;

      private IRealValue internalenergy = null;

      /// <summary>
      /// Stays null after PhaseInit until SetMessageLog assigns it.
      /// </summary>
      private IMessageLog log = null;

      private IRealValue massfraction = null;
      private IRealValue molarfraction = null;
      private IRealValue molarvapourfraction = null;
      private IRealValue molecularweight = null;

      /// <summary>
      /// IsTrueAqueous only accepts Aqueous or Liquid here, so a phase left at UnknownPhase never
      /// counts as aqueous.
      /// </summary>
      private PhaseType phasetype = PhaseType.UnknownPhase;
      private IRealValue pressure = null;

      private IRealValue surfaceTension = null;

      private IRealValue temperature = null;
      private IRealValue viscosity = null;

       private IRealValue sonicVelocity = null;

       private IRealValue dRhoDP = null;

       private IRealValue dRhoDT = null;

       private IRealValue dUDP = null;

       private IRealValue dUdT = null;

       private IRealValue massFlowrate = null;

       private IRealValue volumeFlowrate = null;

       private IRealValue volumeFraction = null;

       /// <summary>
       /// Guards Dispose(bool) so its work runs at most once, whether it is reached through Dispose
       /// or through the finalizer.
       /// </summary>
       protected bool mDisposed;

       #region construction,destruction and initialisation
      /// <summary>
      /// Starts with no components and empty fraction lists.
      /// </summary>
      public Phase(){
         PhaseInit(0);
      }

      /// <summary>
      /// Passes nCompounds to PhaseInit, which sizes both fraction lists to that count and gives
      /// the component list that capacity.
      /// </summary>
      public Phase(int nCompounds) {
         PhaseInit(nCompounds);
      }

      /// <summary>
      /// Components are added by reference, so the copy shares its Component objects with refPhase.
      /// Every property, however, is wrapped in a new RealValue built from the source, so later
      /// edits to the copy's values do not reach refPhase.
      /// </summary>
      public Phase(Phase refPhase) {
         int i = RealValue.EMPTY;
         try {
            PhaseInit(0);

            for( i=0;i<refPhase.NumberOfCompounds;i++) {
               this.AddComponent( (Component) refPhase.components[i]);
               // Each assignment fires UpdateMassFractions over the entries added so far, so the
               // mass fractions reflect the full composition only after the assignment for the
               // last compound.
               ComponentMoleFractions[i].Value = refPhase.cmpmolefractions[i].Value;
            }
            Temperature = new RealValue( refPhase.temperature );
            Pressure = new RealValue( refPhase.pressure );
            Enthalpy = new RealValue( refPhase.enthalpy );
            StagnationEnthalpy = new RealValue( refPhase.StagnationEnthalpy );
            InternalEnergy = new RealValue( refPhase.internalenergy );
            Density = new RealValue( refPhase.density );
            Cp = new RealValue( refPhase.cp );
            Cv = new RealValue( refPhase.cv );
             Entropy = new RealValue( refPhase.entropy );
            CriticalPressure = new RealValue( refPhase.criticalpressure );
            Conductivity = new RealValue( refPhase.conductivity );
            Viscosity = new RealValue( refPhase.viscosity );
            SurfaceTension = new RealValue( refPhase.surfaceTension );
            MassFraction = new RealValue( refPhase.massfraction );
            MolarFraction = new RealValue( refPhase.molarfraction );
            MolarVapourFraction = new RealValue( refPhase.molarvapourfraction );
            MolecularWeight = new RealValue( refPhase.molecularweight );
            this.PhaseType = refPhase.phasetype;

            SonicVelocity = new RealValue( refPhase.sonicVelocity );
            DerivativeOfDensityToPressure = new RealValue( refPhase.dRhoDP );
            DerivativeOfDensityToTemperature = new RealValue( refPhase.dRhoDT );
            DerivativeOfInternalEnergyToPressure = new RealValue( refPhase.dUDP );
            DerivativeOfInternalEnergyToTemperature = new RealValue( refPhase.dUdT );
            MassFlowrate = new RealValue( refPhase.massFlowrate );
            VolumeFlowrate = new RealValue( refPhase.volumeFlowrate );
            VolumeFraction = new RealValue( refPhase.volumeFraction );
         }

         catch (Exception ex) {
            throw ex;
         }

      }

      /// <summary>
      /// The finalizer path passes false, so only mDisposed is set and no fraction entries are
      /// touched.
      /// </summary>
      ~Phase( ) {
         Dispose(false);
      }

      #region IDisposable Members

      /// <summary>
      /// SuppressFinalize stops the finalizer from running after an explicit Dispose.
      /// </summary>
      public void Dispose() {
	      Dispose(true);
	      GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Fraction entries are released only when Disposing is true, meaning the call came from
      /// Dispose; mDisposed is set on both paths.
      /// </summary>
      protected virtual void Dispose(bool Disposing) {
    	   if (!this.mDisposed) {
         if (Disposing) {
          int i = -1;
          int Count = -1;
          // Fraction entries that are not IDisposable (LiteRealValueWithEvent) hold nothing to free.
          Count = cmpmassfractions.Count;
          for ( i=0;i<Count;i++ ) {
            (cmpmassfractions[i] as IDisposable)?.Dispose();
          };

          Count = cmpmolefractions.Count;
          for ( i=0;i<Count;i++ ) {
            (cmpmolefractions[i] as IDisposable)?.Dispose();
          };
         }
        }
        this.mDisposed = true;
      }
      #endregion

      #endregion

      /// <summary>
      /// Appends one mass-fraction entry and one mole-fraction entry, then the component itself by
      /// reference. ArrayList.Add returns the new zero-based index, so adding 1 gives the new
      /// count. For example, with two compounds present, Add returns 2, index becomes 3, both
      /// fraction lists now hold 3 entries, and the method returns 2.
      /// </summary>
      public int AddComponent(IComponent newComp) {
         int index = RealValue.EMPTY;
         try {
            // The mass entry calls back to UpdateMoleFractions and the mole entry to
            // UpdateMassFractions, so each list drives the other.
            cmpmassfractions.Add( new BelneLia.Hydraulics.PropertyUtilities.LiteRealValueWithEvent( new CallBackType(UpdateMoleFractions) ) );
            cmpmolefractions.Add( new BelneLia.Hydraulics.PropertyUtilities.LiteRealValueWithEvent( new CallBackType(UpdateMassFractions) ) );
            index = components.Add(newComp) + 1;
            // Throws if any list got out of step with the others; the method returns only when all
            // three counts are equal.
            if( index != cmpmassfractions.Count || index != cmpmolefractions.Count)
               throw new Exception("Internal Component Count Mismatch");
            return index - 1;
         }
         catch(Exception error){
            throw (error);
         }
      }

      /// <summary>
      /// Same bookkeeping as AddComponent, but builds a new Component from the given name, ID and
      /// molecular weight instead of taking a caller's object.
      /// </summary>
      public int AddNewComponent(int ID, string Name, double MolWt) {
         int index = RealValue.EMPTY;
         try {
            cmpmassfractions.Add( new BelneLia.Hydraulics.PropertyUtilities.LiteRealValueWithEvent( new CallBackType(UpdateMoleFractions) ) );
            cmpmolefractions.Add( new BelneLia.Hydraulics.PropertyUtilities.LiteRealValueWithEvent( new CallBackType(UpdateMassFractions) ) );
            index = components.Add( new Component(Name, ID, MolWt) ) + 1;
            if( index != cmpmassfractions.Count || index != cmpmolefractions.Count)
               throw new Exception("Internal Component Count Mismatch");
            return index - 1;
         }
         catch(Exception error){
            throw (error);
         }
      }

      /// <summary>
      /// Creates the component with an empty name and RealValue.FEMPTY as its weight;
      /// SetComponentValues can later fill in the name and weight at the returned index.
      /// </summary>
      public int AddNewComponent(int ID) {
         int index = RealValue.EMPTY;
         try {
            cmpmassfractions.Add( new BelneLia.Hydraulics.PropertyUtilities.LiteRealValueWithEvent( new CallBackType(UpdateMoleFractions) ) );
            cmpmolefractions.Add( new BelneLia.Hydraulics.PropertyUtilities.LiteRealValueWithEvent( new CallBackType(UpdateMassFractions) ) );
            index = components.Add( new Component("", ID, RealValue.FEMPTY) ) + 1;
            if( index != cmpmassfractions.Count || index != cmpmolefractions.Count)
               throw new Exception("Internal Component Count Mismatch");
            return index - 1;
         }
         catch(Exception error){
            throw (error);
         }
      }

      /// <summary>
      /// Fills this phase with values interpolated between phase1 and phase2 at localDistance along
      /// totalDistance. Components, fractions, flowrates, volume fraction and stagnation enthalpy
      /// are not included. Any failure, including the phase-type check, is rethrown wrapped in an
      /// exception titled "AvaragePhase failed".
      /// </summary>
      public virtual void AvaragePhase(IPhase phase1, IPhase phase2, double localDistance, double totalDistance, bool overrideExistingData ) {
         try {
            IRealValue value2;
            IRealValue valLocal;

            // Both ends must be of the same phase type; this phase then takes that type before any
            // value is written.
            if( phase1.PhaseType != phase2.PhaseType)
               throw new Exception("Phase types are different can not average values");
            else
               PhaseType = phase1.PhaseType;

            IRealValue value1 = phase1.Conductivity;
            value2 = phase2.Conductivity;
            valLocal = Conductivity;

            PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.Cp;
             value2 = phase2.Cp;
             valLocal = cp;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.CriticalPressure;
             value2 = phase2.CriticalPressure;
             valLocal = CriticalPressure;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.Cv;
             value2 = phase2.Cv;
             valLocal = Cv;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.Density;
             value2 = phase2.Density;
             valLocal = Density;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.Enthalpy;
             value2 = phase2.Enthalpy;
             valLocal = Enthalpy;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.Entropy;
             value2 = phase2.Entropy;
             valLocal = Entropy;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.InternalEnergy;
             value2 = phase2.InternalEnergy;
             valLocal = InternalEnergy;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.MassFraction;
             value2 = phase2.MassFraction;
             valLocal = MassFraction;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.MolarFraction;
             value2 = phase2.MolarFraction;
             valLocal = MolarFraction;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.MolarVapourFraction;
             value2 = phase2.MolarVapourFraction;
             valLocal = MolarVapourFraction;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.MolecularWeight;
             value2 = phase2.MolecularWeight;
             valLocal = MolecularWeight;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.Pressure;
             value2 = phase2.Pressure;
             valLocal = Pressure;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.SurfaceTension;
             value2 = phase2.SurfaceTension;
             valLocal = SurfaceTension;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.Temperature;
             value2 = phase2.Temperature;
             valLocal = Temperature;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.Viscosity;
             value2 = phase2.Viscosity;
             valLocal = Viscosity;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.SonicVelocity;
             value2 = phase2.SonicVelocity;
             valLocal = SonicVelocity;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.DerivativeOfDensityToPressure;
             value2 = phase2.DerivativeOfDensityToPressure;
             valLocal = DerivativeOfDensityToPressure;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.DerivativeOfDensityToTemperature;
             value2 = phase2.DerivativeOfDensityToTemperature;
             valLocal = DerivativeOfDensityToTemperature;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.DerivativeOfInternalEnergyToPressure;
             value2 = phase2.DerivativeOfInternalEnergyToPressure;
             valLocal = DerivativeOfInternalEnergyToPressure;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);

             value1 = phase1.DerivativeOfInternalEnergyToTemperature;
             value2 = phase2.DerivativeOfInternalEnergyToTemperature;
             valLocal = DerivativeOfInternalEnergyToTemperature;
             PlugAverageValue(value1, value2, valLocal, overrideExistingData, localDistance, totalDistance);
         }
         catch(Exception error){
            throw new Exception("AvaragePhase failed",error);
         };//try
      }//method

      /// <summary>
      /// Linear interpolation: local = val1 + (val2 - val1) * localDistance / totalDistance. For
      /// example, val1 = 100, val2 = 200, localDistance 3 and totalDistance 10 give 130. Nothing is
      /// written if either end is unknown, and totalDistance must be nonzero for a finite result.
      /// </summary>
      public static void PlugAverageValue(IRealValue val1, IRealValue val2, IRealValue valLocal, bool overrideFlowStream, double localDistance, double totalDistance) {
         if( !val1.IsUnknown && !val2.IsUnknown ) {
            // Since & binds tighter than ||, this reads (known and override) or unknown, which
            // writes whenever the local value is unknown, and over a known value only when
            // overrideFlowStream is true.
            if( !valLocal.IsUnknown & overrideFlowStream || valLocal.IsUnknown) {
               valLocal.Value = val1.Value + ( val2.Value - val1.Value ) * localDistance / totalDistance;
            }
         }
      }

      /// <summary>
      /// An index at or beyond the end appends the component at the end rather than at IComp. The
      /// fraction lists are not changed here.
      /// </summary>
      public void SetComponent( int IComp, IComponent Comp) {
         try {
            if( IComp >= components.Count)
               components.Add(Comp);
            else
               components[IComp] = Comp;
         }
         catch(Exception er) {
            throw (er);
         }
      }

      /// <summary>
      /// Appends a new Component when IComp is past the end; otherwise edits the existing one in
      /// place. A weight within 0.001 of 18.016 sets the alias "Water", which IsTrueAqueous looks
      /// for; for example, 18.0153 differs by 0.0007 and qualifies. An alias already set is left as
      /// it is when the weight does not match.
      /// </summary>
      public void SetComponentValues( int IComp, int ID, string Name, double MoleWt) {
         try {
            if( IComp >= components.Count) {
               components.Add( new Component(Name, ID, MoleWt ) );
            }
            else {
               Component aComp = components[IComp] as Component;
               aComp.ID = ID;
               aComp.Name = Name;
               aComp.MolecularWeight.Value = MoleWt;
               if(Math.Abs(MoleWt - 18.016) < 1.0E-03) {
                  aComp.Alias = "Water";
               }
            }
         }
         catch(Exception er) {
            throw (er);
         }
      }//method

      /// <summary>
      /// Reads the component at index IComp; an index outside the list raises ArrayList's
      /// out-of-range exception.
      /// </summary>
      public void GetComponentValues( int IComp, out int ID, out string Name, out double MoleWt) {
         try {
            IComponent Comp = components[IComp] as IComponent;
            ID = Comp.ID;
            Name = Comp.Name;
            MoleWt = Comp.MolecularWeight.Value;
         }
         catch(Exception er) {
            throw (er);
         }
      }//method

      /// <summary>
      /// Returns null if the stored object is not an IComponent.
      /// </summary>
      public IComponent GetComponent(int IComp) {
         try {
            return(components[IComp] as IComponent);
         }
         catch(Exception er) {
            throw(er);
         }
      }

      /// <summary>
      /// Linear scan that returns the first component with a matching ID, or null when none
      /// matches.
      /// </summary>
      public IComponent GetComponentByID(int anID) {
         try {
            for (int i=0; i<components.Count; i++)
                if(((IComponent)components[i]).ID == anID)
                  return ((IComponent)(components[i]));
            return null;
         }
         catch(Exception er) {
            throw (er);
         }
      }

      /// <summary>
      /// All three lists are cleared together, which keeps their shared indexing intact.
      /// </summary>
      public void RemoveAllComponents() {
         try {
            cmpmassfractions.Clear();
            cmpmolefractions.Clear();
            components.Clear();
         }
         catch(Exception er) {
            throw (er);
         }
      }

      /// <summary>
      /// Unlike the copy constructor, this keeps this phase's own value objects and copies into
      /// them through AssignFrom, so any reference to, say, Pressure taken earlier sees the new
      /// value. Passing this phase itself returns at once, and null throws ArgumentNullException.
      /// </summary>
      public virtual void UpdatePhaseByValue(IPhase refPhase) {
         int i = RealValue.EMPTY;
         int ncomp = RealValue.EMPTY;
         try {
            if(refPhase == null)
               throw new ArgumentNullException("refPhase", "Null Argument" );
            if(this == refPhase)
               return;
            ncomp = refPhase.NumberOfCompounds;
            // With a different compound count, the component and fraction lists are rebuilt from
            // scratch and the source components are added by reference. With the same count, each
            // existing component is updated in place through UpdateByValue.
            if( ncomp != NumberOfCompounds ) {
               this.components = new ArrayList(ncomp);
               this.cmpmassfractions = new FractionList();
               this.cmpmolefractions = new FractionList();

               for( i=0;i<ncomp;i++) {
                  this.AddComponent( (Component)(refPhase.GetComponent(i) ) );
                  // Setting the mole fraction fires UpdateMassFractions, so the mass fractions are
                  // derived rather than copied.
                  ComponentMoleFractions[i].Value = refPhase.ComponentMoleFractions[i].Value;
               }
            }
            else{
               for(i=0;i<ncomp;i++) {
                  GetComponent(i).UpdateByValue( refPhase.GetComponent(i) );
                  ComponentMoleFractions[i].Value = refPhase.ComponentMoleFractions[i].Value;
               }
            }

            conductivity.AssignFrom(refPhase.Conductivity);
            criticalpressure.AssignFrom(refPhase.CriticalPressure);
            cp.AssignFrom(refPhase.Cp);
            cv.AssignFrom(refPhase.Cv);
            density.AssignFrom(refPhase.Density);
            enthalpy.AssignFrom(refPhase.Enthalpy);
            entropy.AssignFrom(refPhase.Entropy);
            internalenergy.AssignFrom(refPhase.InternalEnergy);
            massfraction.AssignFrom(refPhase.MassFraction);
            molarfraction.AssignFrom(refPhase.MolarFraction);
            molarvapourfraction.AssignFrom(refPhase.MolarVapourFraction);
            molecularweight.AssignFrom(refPhase.MolecularWeight);
            // Written to the field directly, since PhaseType is a plain enum and has no
            // AssignFrom.
            this.phasetype = refPhase.PhaseType;
            pressure.AssignFrom(refPhase.Pressure);
            surfaceTension.AssignFrom(refPhase.SurfaceTension);
            temperature.AssignFrom(refPhase.Temperature);
            viscosity.AssignFrom(refPhase.Viscosity);

            sonicVelocity.AssignFrom(refPhase.SonicVelocity);
            dRhoDP.AssignFrom(refPhase.DerivativeOfDensityToPressure);
            dRhoDT.AssignFrom(refPhase.DerivativeOfDensityToTemperature);
            dUDP.AssignFrom(refPhase.DerivativeOfInternalEnergyToPressure);
            dUdT.AssignFrom(refPhase.DerivativeOfInternalEnergyToTemperature);
            this.massFlowrate.AssignFrom(refPhase.MassFlowrate);
            // Goes through the auto-property, because StagnationEnthalpy has no backing field of
            // its own.
            StagnationEnthalpy.AssignFrom(refPhase.StagnationEnthalpy);
            volumeFlowrate.AssignFrom(refPhase.VolumeFlowrate);
            volumeFraction.AssignFrom(refPhase.VolumeFraction);
         }
         catch(Exception er) {
            throw(er);
         }
      }

      //Object Members
      public virtual object Clone() {
         // Delegates to the copy constructor, so the clone gets new property values but shares its
         // Component objects with this phase.
         return( new Phase(this) );
      }

      /// <summary>
      /// Same effect as EraseState.
      /// </summary>
      public void Erase() {
         EraseState();
      }

      /// <summary>
      /// Only pressure, temperature, enthalpy, entropy and density are erased; every other property
      /// and the fractions keep their values.
      /// </summary>
      public void EraseState(){
         pressure.Erase();
         temperature.Erase();
         enthalpy.Erase();
         entropy.Erase();
         density.Erase();
      }

      /// <summary>
      /// Pushes a subset of this phase into targetPhase: components by reference through
      /// SetComponent, mole fractions, and the listed properties written into the target's existing
      /// value objects. Cp, Cv, conductivity, flowrates and the other properties not listed are
      /// left unchanged in the target.
      /// </summary>
      public virtual void CopyStateParameters( IPhase targetPhase) {
         int i = RealValue.EMPTY;
         try {
            // Setting each target mole fraction runs the target's own mass-fraction update, so the
            // target derives its mass fractions itself.
            for(i=0;i < this.NumberOfCompounds; i++) {
               targetPhase.SetComponent(i, (IComponent)components[i]);
               targetPhase.ComponentMoleFractions[i].Value = cmpmolefractions[i].Value;
            }
            targetPhase.Temperature.Value = temperature.Value;
            targetPhase.Pressure.Value = pressure.Value;
            targetPhase.Enthalpy.Value = enthalpy.Value;
            targetPhase.InternalEnergy.Value = internalenergy.Value;
            targetPhase.Density.Value = this.density.Value;
            targetPhase.Entropy.Value = this.entropy.Value;
            targetPhase.MassFraction.Value = massfraction.Value;
            targetPhase.MolarFraction.Value = this.molarfraction.Value;
            targetPhase.MolarVapourFraction.Value = this.molarvapourfraction.Value;
            targetPhase.MolecularWeight.Value = molecularweight.Value;
            targetPhase.Viscosity.Value = this.viscosity.Value;
         }
         catch( Exception er) {
            throw (er);
         }
      }

      /// <summary>
      /// Maps a PropertyType to the current value of its property. Any type not listed, flowrates
      /// and volume fraction among them, returns 0, so a 0 here can mean either a real zero or an
      /// unsupported property.
      /// </summary>
      public double GetProperty(PropertyType PropertyName) {
         switch(PropertyName) {
         case PropertyType.DerivativeOfDensityToPressure:
            return (dRhoDP.Value);
         case PropertyType.DerivativeOfDensityToTemperature:
            return (dRhoDT.Value);
         case PropertyType.DerivativeOfInternalEnergyToPressure:
            return (dUDP.Value);
         case PropertyType.DerivativeOfInternalEnergyToTemperature:
            return (dUdT.Value);
         case PropertyType. Conductivity:
             return (Conductivity.Value);
         case PropertyType. Cp:
            return (Cp.Value);
         case PropertyType. Cv:
            return (Cv.Value);
         case PropertyType. Density:
            return (Density.Value);
         case PropertyType. Enthalpy:
            return (Enthalpy.Value);
         case PropertyType. Entropy:
            return (Entropy.Value);
         case PropertyType. InternalEnergy:
            return (InternalEnergy.Value);
         case PropertyType. Pressure:
            return (Pressure.Value);
         case PropertyType. Temperature:
            return (Temperature.Value);
         case PropertyType. Viscosity:
            return (Viscosity.Value);
         case PropertyType. CriticalPressure:
            return (CriticalPressure.Value);
         case PropertyType. MassFraction:
            return (MassFraction.Value);
         case PropertyType. MolarFraction:
            return (MolarFraction.Value);
         case PropertyType. MolecularWeight:
            return (MolecularWeight.Value);
         case PropertyType. SurfaceTension:
            return (SurfaceTension.Value);
         case PropertyType. SonicVelocity:
            return (SonicVelocity.Value);
         default:
            return (0);
         };//switch
      }

      // Checks that he water fraction is dominant enough to model as a true aqueous phase
      internal bool IsTrueAqueous() {
         int i=RealValue.EMPTY;
         int ncomp=RealValue.EMPTY;

         // Only Aqueous or Liquid phases can qualify. The method then returns true at the first
         // component aliased "Water" whose mole fraction is above 0.25; for example, 0.3
         // qualifies, while exactly 0.25 does not.
         if( !(this.phasetype == PhaseType.Aqueous || this.phasetype == PhaseType.Liquid) )
            return false;
         ncomp = this.components.Count;
         for(i=0; i<ncomp;i++) {
            if( (((Component)(components[i])).Alias == "Water") && cmpmolefractions[i].Value > 0.25) {
               return true;
            }
         }
         return false;
      }//method


      /// <summary>
      /// More than one compound always counts as a mixture. A single compound counts only if it is
      /// hypothetical, and no compounds gives false. Errors are rethrown wrapped with the message
      /// "isMixture failed."
      /// </summary>
      public bool isMixture
      {
          get {
              bool isMix = false;
              try {
                  if (this.NumberOfCompounds > 1)
                  {
                      isMix = true;
                  }
                  else 
                  {
                      //Check for Hypothetical Compounds
                      for (int i = 0; i < this.NumberOfCompounds; i++) 
                      {
                          // Reached only when NumberOfCompounds is 0 or 1, so this loop checks at
                          // most one component.
                          if (this.GetComponent(i).IsHypothetical) 
                          {
                              isMix = true;
                              break;
                          }
                      }
                  }
                  return isMix;
              } 
              catch (Exception ex) 
              {
                  throw new Exception("isMixture failed. ", ex);
              };//try
          }
      }


      #region Private Methods

      /// <summary>
      /// Called when the mole fractions are incomplete or do not sum to 1, so the mass fractions
      /// never show values derived from an inconsistent composition.
      /// </summary>
      private void EraseMassFractions() {
         int i = RealValue.EMPTY;
         int Count = RealValue.EMPTY;
         try {
            Count = cmpmassfractions.Count;
            for ( i=0;i<Count;i++ )
               cmpmassfractions[i].Erase();
         }
         catch(Exception er) {
            throw (er);
         }
      }

      /// <summary>
      /// The mirror of EraseMassFractions, used by UpdateMoleFractions when the mass fractions are
      /// incomplete or do not sum to 1.
      /// </summary>
      private void EraseMoleFractions() {
         int i = RealValue.EMPTY;
         int Count = RealValue.EMPTY;
         try {
            Count = cmpmolefractions.Count;
            for ( i=0;i<Count;i++ )
               cmpmolefractions[i].Erase();
         }
         catch(Exception er) {
            throw (er);
         }
      }
      /// <summary>
      /// Builds Ncomp entries in each fraction list, each wired to the callback for the opposite
      /// list, gives the component list capacity Ncomp, and assigns a new RealValue to every
      /// property, StagnationEnthalpy included. After this runs, no property reference is null.
      /// </summary>
      private void PhaseInit(int Ncomp) {
         int i = RealValue.EMPTY;
         RealValueWithCallBack fraction = null;
         try {
            this.cmpmassfractions = new FractionList();
            this.cmpmolefractions = new FractionList();
            for(i=0;i<Ncomp;i++) {
               fraction = new RealValueWithEvent( new CallBackType(UpdateMoleFractions) );
               cmpmassfractions.Add(fraction);
               fraction = new RealValueWithEvent( new CallBackType(UpdateMassFractions) );
               cmpmolefractions.Add(fraction);
            }
            this.components = new ArrayList(Ncomp);
            this.conductivity = new RealValue();
            this.cp = new RealValue();
            this.criticalpressure = new RealValue();
            this.cv = new RealValue();
            this.density = new RealValue();
            this.enthalpy = new RealValue();
            // StagnationEnthalpy is an auto-property, so it is initialised through its setter
            // rather than through a field.
            this.StagnationEnthalpy = new RealValue();
            this.entropy = new RealValue();
            this.internalenergy = new RealValue();
            this.log = null;
            this.massfraction = new RealValue();
            this.molarfraction = new RealValue();
            this.molarvapourfraction = new RealValue();
            this.molecularweight = new RealValue();
            this.phasetype = PhaseType.UnknownPhase;
            this.pressure = new RealValue();
            this.surfaceTension = new RealValue();
            this.temperature = new RealValue();
            this.viscosity = new RealValue();

            this.sonicVelocity = new RealValue();
            this.dRhoDP = new RealValue();
            this.dRhoDT = new RealValue();
            this.dUDP = new RealValue();
            this.dUdT = new RealValue();
            massFlowrate = new RealValue();
            volumeFlowrate= new RealValue();
            volumeFraction = new RealValue();

         }
         catch(Exception er) {
            throw (er);
         }
      }

      /// <summary>
      /// Stores the reference as given; PhaseInit resets it to null.
      /// </summary>
      private void SetMessageLog(IMessageLog MymessageLog) {
         try {
            this.log = MymessageLog;
         }
         catch (Exception er) {
            throw (er);
         }
      }

      /// <summary>
      /// Converts mole fractions to mass fractions: with the mixture weight M = sum of MW_i times
      /// x_i, each w_i = MW_i * x_i / M. For example, weights 18 and 44 with x = 0.5 each give M =
      /// 31, w1 = 9/31, about 0.290, and w2 = 22/31, about 0.710. The molecular-weight property is
      /// then refreshed.
      /// </summary>
      private void UpdateMassFractions() {
         IComponent Comp = null;
         int i = RealValue.EMPTY;
         double MolWt = RealValue.FEMPTY;
         int Count = RealValue.EMPTY;
         double Total = RealValue.FEMPTY;
         try {

            // If any component weight fails validation, the method returns early and the mass
            // fractions keep their previous values, without being erased.
            if(!ValidateComponentData())
               return;

            Total = 0;
            Count = cmpmolefractions.Count;
            for( i=0; i < Count; i++ ) {
               if ( cmpmolefractions[i].IsUnknown) {
                  EraseMassFractions();
                  return;
               } else
                  Total += cmpmolefractions[i].Value;
            }

            // The mole fractions must sum to 1 within 1e-5; for example, a total of 0.99999 fails,
            // since its deviation equals the tolerance.
            if ( Math.Abs(1.0 - Total) >= 0.00001 ) {
               EraseMassFractions();
               return;
            }

            MolWt = 0.0;

            for( i = 0; i < Count; i++ ) {
               Comp = (IComponent)components[i];
               MolWt += Comp.MolecularWeight.Value * cmpmolefractions[i].Value;
            }

            // Writes without the callback so that setting a mass fraction does not fire
            // UpdateMoleFractions and loop back into this method.
            for( i = 0; i < Count; i++ ) {
               Comp = (IComponent)components[i];
               ((LiteRealValueWithEvent)(cmpmassfractions[i])).SetValueWithoutCallBack(Comp.MolecularWeight.Value*cmpmolefractions[i].Value/MolWt);
            }
            UpdateMolecularWeight();
         }
         catch(Exception er) {
            throw(er);
         }
      }

      /// <summary>
      /// Converts mass fractions to mole fractions. MolWt here accumulates S = sum of w_i / MW_i,
      /// and each x_i = w_i / (MW_i * S). For example, w = 0.5 each with weights 18 and 44 give S
      /// of about 0.03914, x1 of about 0.710 and x2 of about 0.290; 1/S, about 25.55, is the
      /// mixture weight.
      /// </summary>
      private void UpdateMoleFractions() {
         IComponent Comp = null;
         int i = RealValue.EMPTY;
         double MolWt = RealValue.FEMPTY;
         int Count = RealValue.EMPTY;
         double Total = RealValue.FEMPTY;
         try {

            // Returns early on an invalid weight, which also keeps the division by MW_i below away
            // from zero or negative weights.
            if(!ValidateComponentData())
               return;

            Total = 0;
            Count = cmpmassfractions.Count;
            for( i=0; i < Count; ++i ){
               if ( cmpmassfractions[i].IsUnknown ) {
                  EraseMoleFractions();
                  return;//Comp not specified
               } else
                  Total += cmpmassfractions[i].Value;
            }

            if ( Math.Abs(1.0 - Total) >= 0.00001 ) {
               EraseMoleFractions();
               return;
            }

            MolWt = 0.0;

            for( i=0; i<Count; ++i) {
               Comp = (IComponent)(components[i]);
               MolWt += cmpmassfractions[i].Value/Comp.MolecularWeight.Value;
            };

            // Written without the callback so UpdateMassFractions is not fired back while this
            // method is still running.
            for( i=0; i<Count; ++i) {
               Comp = (IComponent)components[i];
               ((LiteRealValueWithEvent)(cmpmolefractions[i])).SetValueWithoutCallBack(cmpmassfractions[i].Value/(Comp.MolecularWeight.Value*MolWt));
            }
            UpdateMolecularWeight();
         }catch(Exception er) {
            throw(er);
         }
      }//method

      /// <summary>
      /// Stores the mole-weighted mean, sum of x_i times MW_i, in the molecular-weight property.
      /// Both converters call it after rewriting their fractions, and it reads the mole fraction at
      /// each component's index, so the mole list must be at least as long as the component list.
      /// </summary>
      private void UpdateMolecularWeight() {
         IComponent Comp = null;
         int i = RealValue.EMPTY;
         double Total = RealValue.FEMPTY;
         int Count = RealValue.EMPTY;

         try {
            Total = 0.0;
            Count = components.Count;
            for (i=0; i<Count; i++) {
               Comp = (IComponent)components[i];
               Total += cmpmolefractions[i].Value * Comp.MolecularWeight.Value;
            }
            molecularweight.Value = Total;
         }
         catch(Exception er) {
            throw(er);
         }
      }
      /// <summary>
      /// Returns true only when every component weight lies in the range above 0 up to 10000,
      /// inclusive at the top; a phase with no components passes.
      /// </summary>
      private bool ValidateComponentData() {
         int i = RealValue.EMPTY;
         double compvalue = RealValue.FEMPTY;
         int Count = RealValue.EMPTY;
         try {
            Count = this.components.Count;
            for (i=0; i<Count; ++i) {
               compvalue = ((IComponent)components[i]).MolecularWeight.Value;
               if (compvalue <= 0.0 || compvalue > 10000) {
                  return (false);
               };
             }//for
             return true;
         }
         catch(Exception er) {
            throw(er);
         }
      }
      #endregion Private Methods

      #region Properties
      /// <summary>
      /// The setter swaps in a whole new list; keeping it aligned by index with the component list
      /// is then up to the caller.
      /// </summary>
      public IFractionList ComponentMassFractions
      {
         get {
            try {
               return cmpmassfractions;
            }
            catch(Exception er){
               throw(er);
            }
         }
         set {
            try{
               this.cmpmassfractions = value;
            }
            catch(Exception er){
               throw(er);
            }
         }
      }

      /// <summary>
      /// As with ComponentMassFractions, the setter replaces the whole list, including the
      /// callbacks attached to its entries.
      /// </summary>
      public IFractionList ComponentMoleFractions
      {
         get {
            try{
               return cmpmolefractions;
            }
            catch(Exception er){
               throw(er);
            }
         }
         set {
            try{
               this.cmpmolefractions = value;
            }
            catch(Exception er){
               throw(er);
            }
         }
      }

      /// <summary>
      /// These setters replace the value object itself, while UpdatePhaseByValue writes into the
      /// existing one; a caller holding the old reference sees the second kind of change but not
      /// the first.
      /// </summary>
      public IRealValue Conductivity
      {
         get {
            return conductivity;
         }
         set {
            conductivity = value;
         }
      }

      public IRealValue Cp
      {
         get {
            return cp;
         }
         set {
            cp = value;
         }
      }

      public IRealValue CriticalPressure
      {
         get {
            return criticalpressure;
         }
         set {
            criticalpressure = value;
         }
      }

      public IRealValue Cv
      {
         get {
            return cv;
         }
         set {
            cv = value;
         }
      }

      public IRealValue Density
      {
         get {
            return density;
         }
         set {
            density = value;
         }
      }

      public IRealValue Enthalpy
      {
         get {
            return enthalpy;
         }
         set {
            enthalpy = value;
         }
      }

      //Used for statgnation pressure calculations
      public IRealValue StagnationEnthalpy
      {
       get; set;
      }

      public IRealValue Entropy
      {
         get {
            return entropy;
         }
         set {
            entropy = value;
         }
      }

      public IRealValue InternalEnergy
      {
         get {
            return internalenergy;
         }
         set {
            internalenergy = value;
         }
      }

      public IRealValue MassFraction
      {
         get {
            return massfraction;
         }
         set {
            massfraction = value;
         }
      }

      public IRealValue MolarFraction
      {
         get {
            return molarfraction;
         }
         set {
            molarfraction = value;
         }
      }

      public IRealValue MolarVapourFraction
      {
         get {
            return molarvapourfraction;
         }
         set {
            molarvapourfraction = value;
         }
      }

      public IRealValue MolecularWeight
      {
         get {
            return molecularweight;
         }
         set {
            molecularweight = value;
         }
      }

      /// <summary>
      /// Counts components only, not the entries in the fraction lists.
      /// </summary>
      public int NumberOfCompounds
      {
         get {
            return components.Count;
         }
      }

      public PhaseType PhaseType
      {
         get {
            return (phasetype);
         }
         set {
            phasetype = value;
         }
      }

      public IRealValue Pressure
      {
         get {
            return pressure;
         }
         set {
            pressure = value;
         }
      }

      public IRealValue SurfaceTension
      {
          get
          {
              return surfaceTension;
          }
          set
          {
              surfaceTension = value;
          }
      }

      public IRealValue Temperature
      {
         get {
            return temperature;
         }
         set {
            temperature = value;
         }
      }

      public IRealValue Viscosity
      {
         get {
            return viscosity;
         }
         set {
            viscosity = value;
         }
      }

      public IRealValue SonicVelocity
      {
         get
         {
            return sonicVelocity;
         }
         set
         {
            sonicVelocity = value;
         }
      }

      public IRealValue DerivativeOfDensityToPressure
      {
         get
         {
            return dRhoDP;
         }
         set
         {
            dRhoDP = value;
         }
      }

      public IRealValue DerivativeOfDensityToTemperature
      {
         get
         {
            return dRhoDT;
         }
         set
         {
            dRhoDT = value;
         }
      }

      public IRealValue DerivativeOfInternalEnergyToPressure
      {
         get
         {
            return dUDP;
         }
         set
         {
            dUDP = value;
         }
      }

      public IRealValue DerivativeOfInternalEnergyToTemperature
      {
         get
         {
            return dUdT;
         }
         set
         {
            dUdT = value;
         }
      }

      /// <summary>
      /// Copied by the copy constructor and UpdatePhaseByValue, but not included in AvaragePhase,
      /// CopyStateParameters or GetProperty.
      /// </summary>
      public IRealValue MassFlowrate
      {
         get {
            try {
               return(massFlowrate);
            }
            catch(Exception er) {
               throw(er);
            }
         }
         set {
            try {
               this.massFlowrate = value;
            }
            catch(Exception er) {
               throw(er);
            }
         }
      }

      public IRealValue VolumeFlowrate
      {
         get {
            try {
               return(volumeFlowrate);
            }
            catch(Exception er) {
               throw(er);
            }
         }
         set {
            try {
               this.volumeFlowrate = value;
            }
            catch(Exception er) {
               throw(er);
            }
         }
      }

      public IRealValue VolumeFraction
      {
         get {
            try {
               return(volumeFraction);
            }
            catch(Exception er) {
               throw(er);
            }
         }
         set {
            try {
               this.volumeFraction = value;
            }
            catch(Exception er) {
               throw(er);
            }
         }
      }
      #endregion
   }//class

}//namespace
