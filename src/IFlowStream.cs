using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// <p>Interface that defines a flow stream.</p>
	/// </summary>
	[Guid("4CF175F6-3897-4C72-AE56-653CB09E26A5")]
	public interface IFlowStream:
		ICloneable
	{
		/// <summary>
		/// <para>
		/// The number of phases in this flow stream. The maximum number is defined
		/// by PhaseTypes.MAX_TYPE_PHASES, although the default number
		/// of phases that can be used ( meant to be ! ) is PhaseTypes.DEFAULT_MAX_PHASES
		/// </para>
		/// NumberOfPhases
		/// </summary>
		int NumberOfPhases
		{
			// Kept alongside the phase list, so callers indexing GetPhaseByID should stay below
			// this count.
			set; get;
		}

		/// <summary>
		/// Stream type
		/// </summary>
		string FlowRegime
		{
			set; get;
		}

		/// <summary>
		/// <para>
		/// This is utilised if the line/stream is undulating.  The default for this
		/// value will be in the "PHASE_TYPES" and set as "PHASE_WATER_LIQUID".
		/// </para>
		/// WaterFlowRegime
		/// </summary>
		string WaterFlowRegime
		{
			set; get;
		}

		/// <summary>
		/// Get Phase:
		/// </summary>
		/// <param name="nPhase">0, 1, 2, ....</param>
		/// <returns>Phase data</returns>
		IPhase GetPhaseByID(int nPhase);

		/// <summary>
		/// Get phase of type ".."
		/// </summary>
		/// <param name="phaseType">phaseType</param>
		/// <returns>IPhase</returns>
		IPhase GetPhaseByType(PhaseType phaseType);

		/// <summary>
		/// Get a new phase with a set number of components
		/// </summary>
		/// <param name="nCompounds">The number of components desired</param>
		/// <returns>A brand new Phase object with the correct number of components</returns>
		IPhase GetNewPhase(int nCompounds);

		/// <summary>
		/// Stream ID
		/// </summary>
		int StreamID
		{
			// Identifies the stream to the caller. This interface does not enforce uniqueness.
			set; get;
		}

		/// <summary>
		/// UpdateStream - update stream with a given set of value
		/// </summary>
		/// <param name="refStream">Reference refStream</param>
		void UpdateStreamByValue(IFlowStream refStream);

		/// <summary>
		/// Mass flowrate of the stream, the summation of the phase mass flow rates.
		/// </summary>
		IRealValue MassFlowrate{set; get;}

		/// <summary>
		/// Available from version 2
		/// Return combined mixed phase. If no combined then return null
		/// </summary>
		IPhase GetCmbLiqPhPtr();

		/// <summary>
		/// Available from version 2
		/// Set Phase as a referred value
		/// The input of vapour/liquid/combined (liquid) is by reference
		/// </summary>
		void SetPhaseByID(int nPhase, IPhase refPhase);

		/// <summary>
		/// SetPhaseByType
		/// Set phase of type .... as a reference
		/// </summary>
		/// <param name="phaseType">phaseType</param>
		/// <param name="refPhase">refPhase</param>
		void SetPhaseByType(PhaseType phaseType, IPhase refPhase);

		/// <summary>
		/// Available from version 2
		/// Set Phase by value
		/// The input of vapour/liquid/combined (liquid) is by value
		/// </summary>
		void SetPhaseValueByID(int nPhase, IPhase refPhase);

		/// <summary>
		/// SetPhaseValueByType
		/// Set a phase of type phaseType by value
		/// </summary>
		/// <param name="phaseType">phaseType</param>
		/// <param name="refPhase">refPhase</param>
		void SetPhaseValueByType(PhaseType phaseType, IPhase refPhase);

		/// <summary>
		/// Merge composition and flowrate of two binary-phase streams
		/// </summary>
		void  MergeStreamCompositions(IFlowStream s1, int FlowDir1,
									  IFlowStream s2, int FlowDir2);

		/// <summary>
		/// Split this stream into two streams
		/// </summary>
		void SplitStream(IFlowStream s1, IFlowStream s2);

		/// <summary>
		/// clear this phase data
		/// </summary>
		void Clear();

		/// <summary>
		/// Erase: set contents of this stream state to EMPTY
		/// </summary>
		void Erase();

		/// <summary>
		/// Merge two flow stream properies using distance weighted method
		/// </summary>
		/// <param name="flowStream1"></param>
		/// <param name="flowStream2"></param>
		/// <param name="localDistance"></param>
		/// <param name="totalDistance"></param>
		/// <param name="overrideExistingData"></param>
		void AvarageFlowStream(IFlowStream flowStream1, IFlowStream flowStream2,
							   double localDistance,  double totalDistance,
							   bool overrideExistingData
							   );

		/// <summary>
		/// Returns flow splitted by phase
		/// </summary>
		/// <param name="refStream">Reference stream for get the split</param>
		/// <param name="liquidStream">Split from this liquid stream pointer</param>
		/// <param name="vapourStream">Split into this vapour stream pointer</param>
		void SplitStreamByPhase(
			IFlowStream refStream, IFlowStream liquidStream, IFlowStream vapourStream);

		/// <summary>
		/// Copy stream composition.
		/// </summary>
		void CopyStreamComposition(IFlowStream refStream);

		/// <summary>
		/// Mix pointer of stream.
		/// </summary>
		/// <param name="streams"></param>
		/// <param name="massfrac"></param>
		void MixingStreams(StreamCollection streams,
			double[] massfrac);

		/// <summary>
		/// Gets a reference to the combined liquid phase on this stream
		/// NULL is returned if the combined liquid phase has not been determined.
		/// </summary>
		IPhase CombinedLiquidPhase
		{
			// Read the combined liquid phase here rather than assuming it exists. A null value
			// means it has not been determined, so check for null before use.
			get;
			// The setter stores the given phase object. Later changes made to that object through
			// other references are seen by this stream.
			set;
		}

	} // IFlowStream
}
