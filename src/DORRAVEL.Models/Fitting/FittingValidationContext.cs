/*
 * Because the constructor is private, a context comes only from the six Create methods, and each
 * one stamps its own ContextKind. Only the Maestro, Facett and Sie methods take a high-power flag,
 * and only Sie takes the DORRAVEL flag. Any flag a method does not take stays false. Every
 * property is get-only and is set once in the constructor.
 */
using System.Collections.Generic;

namespace DORRAVEL.Models.Fitting
{
	/// <summary>
	/// What a fitting is validated against: the kind of hearing aid, its thresholds, the fitting purpose and its flags.
	/// </summary>
	public sealed class FittingValidationContext
	{
		public enum ContextKind
		{
			Bte64,
			Ls,
			Lof,
			Maestro,
			Facett,
			Sie,
		}

		private FittingValidationContext(ContextKind kind, IDictionary<int, int> thresholds, ProgramCode fittingPurpose, bool isHighPowerAid = false, bool isDorravel = false)
		{
			Kind = kind;
			// The dictionary reference is stored as passed, so the caller's later changes to it
			// show through Thresholds.
			Thresholds = thresholds;
			FittingPurpose = fittingPurpose;
			IsHighPowerAid = isHighPowerAid;
			IsDorravel = isDorravel;
		}

		public ContextKind Kind { get; }

		public IDictionary<int, int> Thresholds { get; }

		public ProgramCode FittingPurpose { get; }

		public bool IsHighPowerAid { get; }

		public bool IsDorravel { get; }

		public static FittingValidationContext CreateBte64FittingValidationContext(IDictionary<int, int> thresholds, ProgramCode fittingPurpose)
			=> new FittingValidationContext(ContextKind.Bte64, thresholds, fittingPurpose);

		public static FittingValidationContext CreateLsFittingValidationContext(IDictionary<int, int> thresholds, ProgramCode fittingPurpose)
			=> new FittingValidationContext(ContextKind.Ls, thresholds, fittingPurpose);

		public static FittingValidationContext CreateLofFittingValidationContext(IDictionary<int, int> thresholds, ProgramCode fittingPurpose)
			=> new FittingValidationContext(ContextKind.Lof, thresholds, fittingPurpose);

		/// <summary>
		/// Here isHighPowerAid comes before fittingPurpose, unlike in the Bte64, Ls and Lof
		/// methods.
		/// </summary>
		public static FittingValidationContext CreateMaestroFittingValidationContext(IDictionary<int, int> thresholds, bool isHighPowerAid, ProgramCode fittingPurpose)
			=> new FittingValidationContext(ContextKind.Maestro, thresholds, fittingPurpose, isHighPowerAid);

		public static FittingValidationContext CreateFacettFittingValidationContext(IDictionary<int, int> thresholds, bool isHighPowerAid, ProgramCode fittingPurpose)
			=> new FittingValidationContext(ContextKind.Facett, thresholds, fittingPurpose, isHighPowerAid);

		/// <summary>
		/// Sie is the only kind whose IsDorravel can be true.
		/// </summary>
		public static FittingValidationContext CreateSieFittingValidationContext(IDictionary<int, int> thresholds, bool isHighPowerAid, ProgramCode fittingPurpose, bool isDorravel)
			=> new FittingValidationContext(ContextKind.Sie, thresholds, fittingPurpose, isHighPowerAid, isDorravel);
	}
}
