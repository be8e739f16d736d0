/*
 * Describes a hearing aid from four facts: DSP platform, firmware version, manufacturer and FFT
 * bin count. It derives model codes, marketing model, tube families, telecoil presence, serial
 * checks, program codes, fitting validation contexts and tune-up compatibility from them. A
 * Zenvarel code can also come from an Mda or from the first constructor. ZenvarelCode and
 * DorravelCode feed MarketingModel, which in turn drives IsHighPowerAid, GetSuggestedModel,
 * AvailableProgramCodes and GetValidationContext. Nothing changes after construction, so every
 * derived property is recomputed from the same inputs on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DORRAVEL.Models;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using PropertyItemIds = DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds;

namespace DORRAVEL.InfoPredict.Platform
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[System.Diagnostics.DebuggerDisplay("[{DebugName,nq}]")]
	public sealed class Model : IModel
	{
		/// <summary>
		/// Assigned only by the firmware-info constructor, and may be null there too;
		/// MdaDefinedZenvarelCode returns null whenever it is null.
		/// </summary>
		private readonly Mda mda;
		/// <summary>
		/// Assigned only by the explicit-value constructor; ZenvarelCode falls back to it only when
		/// the Mda yields no code.
		/// </summary>
		private readonly ZenvarelModelCode? explicitZenvarelModelCode;

		// default serials that data logging firmware will return
		// if the model is not set (only applies to Wolverine and Voyageur)
		internal const string DefaultVoyageurSerial = "11111111";
		internal const string DefaultWolverineSerial = "12222222";
		/// <summary>
		/// Used by IsDefaultSerial only when DorravelCode is Facett; it also matches
		/// IsValidDorravelManufacturerSerial, so serial validity alone cannot tell it apart.
		/// </summary>
		internal const string DefaultFacettSerial = "000FAA0000";

		/// <summary>
		/// Rejects Sonova before checking firmwareVersion for null; mda stays null here, so
		/// ZenvarelCode comes only from the zenvarelModel argument.
		/// </summary>
		public Model(HearingAidPlatform dsp, System.Version firmwareVersion, Manufacturer manufacturer, int fftBinCount, ZenvarelModelCode? zenvarelModel = null)
		{
			if (manufacturer == Manufacturer.Sonova)
			{
				throw new NotSupportedException("Sonova hearing aids are not supported by DORRAVEL.InfoPredict.Platform");
			}

			this.DspPlatform = dsp;
			this.FirmwareVersion = firmwareVersion ?? throw new ArgumentNullException("firmwareVersion");
			this.Manufacturer = manufacturer;
			this.FftBinCount = fftBinCount;
			this.explicitZenvarelModelCode = zenvarelModel;
		}

		public Model(
			HearingAidPlatform dsp,
			IEnumerable<PropertyItem> firmwareInfo,
			Mda mda)
		{
			// SingleOrDefault yields null when an identifier is absent and throws when it appears
			// more than once; the null case is caught by the type checks below.
			PropertyItem version = firmwareInfo.SingleOrDefault(p => p.Identifier == PropertyItemIds.Framework.GetFirmwareInfoActionIds.Out.FirmwareVersion);
			PropertyItem manufacturer = firmwareInfo.SingleOrDefault(p => p.Identifier == PropertyItemIds.Framework.GetFirmwareInfoActionIds.Out.ManufacturerId);
			PropertyItem fftBins = firmwareInfo.SingleOrDefault(p => p.Identifier == PropertyItemIds.Framework.GetFirmwareInfoActionIds.Out.NumberOfFftBins);

			// The is-test fails both for a missing (null) item and for an item that is not
			// numeric, so one check covers both.
			if (!(version is NumericPropertyItem))
			{
				throw new ArgumentException("Firmware info did not contain a version property");
			}

			if (!(manufacturer is NumericPropertyItem))
			{
				throw new ArgumentException("Firmware info did not contain a manufacturer property");
			}

			if (!(fftBins is NumericPropertyItem))
			{
				throw new ArgumentException("Firmware info did not contain a FFT bin count property");
			}

			this.DspPlatform = dsp;
			int binary = (int)version.AsNumeric().Value;
			// The firmware version is packed into one integer: major in bits 16 and up, minor in
			// bits 8 to 15, build in the low byte; 0x030201 becomes 3.2.1.
			this.FirmwareVersion = new System.Version(binary >> 16, (binary >> 8) & 0xff, binary & 0xff);
			// The numeric value is cast straight to the enum, so a manufacturer id with no defined
			// member still produces a Manufacturer value.
			this.Manufacturer = (Manufacturer)manufacturer.AsNumeric().Value;
			this.FftBinCount = (int)fftBins.AsNumeric().Value;
			this.mda = mda;
		}

		public System.Version FirmwareVersion { get; }

		public int FftBinCount { get; }

		public HearingAidPlatform DspPlatform { get; }

		public Manufacturer Manufacturer { get; }

		/// <summary>
		/// Bernafon always takes the Mda model; Unknown takes it only when it is a defined
		/// ZenvarelModelCode; every other manufacturer gets null here.
		/// </summary>
		private ZenvarelModelCode? MdaDefinedZenvarelCode
		{
			get
			{
				if (this.mda == null)
				{
					return null;
				}

				if (this.Manufacturer == Manufacturer.Bernafon)
				{
					return this.mda.Model;
				}

				if (this.Manufacturer == Manufacturer.Unknown && Enum.IsDefined(typeof(ZenvarelModelCode), this.mda.Model))
				{
					return this.mda.Model;
				}

				return null;
			}
		}

		/// <summary>
		/// The Mda-derived code wins over the constructor argument, so an explicit code is ignored
		/// whenever the Mda supplies one.
		/// </summary>
		public ZenvarelModelCode? ZenvarelCode => this.MdaDefinedZenvarelCode ?? this.explicitZenvarelModelCode;

		public DorravelModelCode? DorravelCode
		{
			get
			{
				// Only DORRAVEL aids on E2 with firmware major above 2 get a code, which is the
				// major number itself; firmware 5.1.0 gives (DorravelModelCode)5.
				if (this.Manufacturer == Manufacturer.DORRAVEL &&
					this.DspPlatform == HearingAidPlatform.E2 &&
					this.FirmwareVersion.Major > 2)
				{
					return (DorravelModelCode)this.FirmwareVersion.Major;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Always null: Sonova is rejected by the explicit constructor and no Sonova code is
		/// derived anywhere.
		/// </summary>
		public SonovaModelCode? SonovaCode => null;

		private static readonly TubeFamily[] UnknownTubeFamily = new[]
		{
			TubeFamily.UnknownOrDontIntegrate,
		};

		private static readonly TubeFamily[] AcousticTubeFamily = new[]
		{
			TubeFamily.Acoustic,
			TubeFamily.EarHook,
		};

		private static readonly TubeFamily[] HfTubeFamily = new[]
		{
			TubeFamily.Hf
		};

		private static readonly TubeFamily[] PowerTubeFamily = new TubeFamily[]
		{
			TubeFamily.Power
		};

		private static readonly TubeFamily[] KnowlesTubeFamily = new TubeFamily[]
		{
			TubeFamily.Knowles
		};

		private static readonly TubeFamily[] EarmouldTubeFamilyWithLegacy = new TubeFamily[]
		{
			TubeFamily.EarHook,
			TubeFamily.LegacyTube,
		};

		private static readonly TubeFamily[] EarmouldTubeFamily = new[]
		{
			TubeFamily.EarHook,
		};

		/// <summary>
		/// A lazy union re-evaluated on each enumeration, yielding Hf, Knowles, Power in that
		/// order.
		/// </summary>
		private static readonly IEnumerable<TubeFamily> SpeakerInEarTubeFamily =
			HfTubeFamily.Union(KnowlesTubeFamily).Union(PowerTubeFamily);

		private static readonly IEnumerable<TubeFamily> EightPinTubeFamily = new TubeFamily[]
		{
			TubeFamily._8PinLoc,
			TubeFamily._8PinPicoPatch,
		};

		public IEnumerable<TubeFamily> SupportedTubeFamilies
		{
			get
			{
				// ZenvarelCode is checked before DorravelCode; if a Zenvarel code is present but
				// unlisted, DorravelCode is never consulted and the result is empty.
				if (this.ZenvarelCode != null)
				{
					switch (this.ZenvarelCode.Value)
					{
						case ZenvarelModelCode.Life_6:
						case ZenvarelModelCode.BTE_32_EM:
						case ZenvarelModelCode.BTE_32_Acoustic:
						case ZenvarelModelCode.BTE_32_LOC:
						case ZenvarelModelCode.RITE_32_Acoustic:
						case ZenvarelModelCode.IBPL_1:
						case ZenvarelModelCode.FOD:
						case ZenvarelModelCode.LuxorItcRic:
							return AcousticTubeFamily;
						case ZenvarelModelCode.UNIQUE_2:
							return EarmouldTubeFamily;
						case ZenvarelModelCode.UNIQUE_1:
						case ZenvarelModelCode.Twist:
						case ZenvarelModelCode.InsioNxPl:
							return SpeakerInEarTubeFamily;
						case ZenvarelModelCode.Life_2_RITE:
						case ZenvarelModelCode.RITE_2_BTEStyle:
						case ZenvarelModelCode.LifeBTEPl:
						case ZenvarelModelCode.RITE_32_HF:
						case ZenvarelModelCode.LifeStylePl:
						case ZenvarelModelCode.RITE_64_HF:
							return HfTubeFamily;
						default:
							break;
					}
				}
				else if (this.DorravelCode != null)
				{
					switch (this.DorravelCode.Value)
					{
						case DorravelModelCode.Buchanan:
						case DorravelModelCode.Opal:
							return SpeakerInEarTubeFamily;
						case DorravelModelCode.Edison:
							return AcousticTubeFamily;
						case DorravelModelCode.Facett:
							return EightPinTubeFamily;
						default:
							break;
					}
				}

				return Enumerable.Empty<TubeFamily>();
			}
		}

		public MarketingModel MarketingModel
		{
			get
			{
				// Here DorravelCode takes precedence over ZenvarelCode, the reverse of the order
				// used by SupportedTubeFamilies and DebugName.
				if (this.DorravelCode != null)
				{
					return HearingAidModelFactory.GetMarketingModel(this.DorravelCode.Value);
				}
				else if (this.ZenvarelCode != null)
				{
					return HearingAidModelFactory.GetMarketingModel(this.ZenvarelCode.Value);
				}
				else
				{
					return MarketingModel.Unknown;
				}
			}
		}

		public bool IsHighPowerAid(TubeFamily tubeFamily)
		{
			// RIC_64_2 is always high power; the LOF group is high power with an ear hook or when
			// the code is BTE_32_EM or BTE_32_LOC, whatever the tube; all others depend only on a
			// Power or 8-pin pico patch tube.
			switch (this.MarketingModel)
			{
				case MarketingModel.RIC_64_2:
					return true;
				case MarketingModel.LifeRitePl:
				case MarketingModel.Lof_32:
				case MarketingModel.Ibpl_1:
					return tubeFamily == TubeFamily.EarHook ||
						this.ZenvarelCode == ZenvarelModelCode.BTE_32_EM ||
						this.ZenvarelCode == ZenvarelModelCode.BTE_32_LOC;
				default:
					return tubeFamily == TubeFamily.Power || tubeFamily == TubeFamily._8PinPicoPatch;
			}
		}

		public bool HasTelecoil
		{
			get
			{
				// DORRAVEL models all have a telecoil except Opal; listed Zenvarel codes have
				// none; any other case, including no code at all, reports a telecoil.
				if (this.DorravelCode != null)
				{
					return this.DorravelCode.Value != DorravelModelCode.Opal;
				}
				else if (this.ZenvarelCode != null)
				{
					switch (this.ZenvarelCode.Value)
					{
						case ZenvarelModelCode.Unknown:
						case ZenvarelModelCode.Life_6:
						case ZenvarelModelCode.Life_2_RITE:
						case ZenvarelModelCode.RITE_2_BTEStyle:
						case ZenvarelModelCode.LifeBTEPl:
						case ZenvarelModelCode.RITE_32_HF:
						case ZenvarelModelCode.LifeStylePl:
						case ZenvarelModelCode.InsioNxPl:
							return false;
						default:
							break;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Picks the Lof_32 variant from tube and platform: an ear hook or legacy tube on
		/// E4_Success gives BTE_32_EM, elsewhere BTE_32_LOC; any other tube on E4_Success gives
		/// BTE_32_Acoustic, elsewhere RITE_32_Acoustic.
		/// </summary>
		private static ZenvarelModelCode SuggestedLofSubtype(HearingAidPlatform platform, TubeFamily family)
		{
			if (family == TubeFamily.EarHook || family == TubeFamily.LegacyTube)
			{
				if (platform == HearingAidPlatform.E4_Success)
				{
					return ZenvarelModelCode.BTE_32_EM;
				}

				return ZenvarelModelCode.BTE_32_LOC;
			}

			if (platform == HearingAidPlatform.E4_Success)
			{
				return ZenvarelModelCode.BTE_32_Acoustic;
			}

			return ZenvarelModelCode.RITE_32_Acoustic;
		}

		/// <summary>
		/// Only Lof_32 varies its code with the tube family; every other marketing model returns
		/// the current ZenvarelCode unchanged, possibly null.
		/// </summary>
		public ZenvarelModelCode? GetSuggestedModel(TubeFamily tubeFamily)
		{
			if (this.MarketingModel == MarketingModel.Lof_32)
			{
				return SuggestedLofSubtype(this.DspPlatform, tubeFamily);
			}

			return this.ZenvarelCode;
		}

		/// <summary>
		/// Only Bernafon and Unknown aids can be re-targeted; keeping the same marketing model
		/// delegates to the tube-based overload, and models without a mapping, such as InsioNxPl or
		/// Vytal1, get null.
		/// </summary>
		public ZenvarelModelCode? GetSuggestedModel(MarketingModel newModel, TubeFamily newTubeFamily)
		{
			if (this.Manufacturer != Manufacturer.Bernafon && this.Manufacturer != Manufacturer.Unknown)
			{
				return null;
			}

			if (newModel == this.MarketingModel)
			{
				return this.GetSuggestedModel(newTubeFamily);
			}

			switch (newModel)
			{
				case MarketingModel.LifeRitePl:
					return ZenvarelModelCode.Life_6;
				case MarketingModel.LifeRitePlA:
					return ZenvarelModelCode.Life_2_RITE;
				case MarketingModel.Lof_32:
					return SuggestedLofSubtype(this.DspPlatform, newTubeFamily);
				case MarketingModel.LifeStyle:
					return this.DspPlatform == HearingAidPlatform.E4_Success ?
						ZenvarelModelCode.LifeBTEPl :
						ZenvarelModelCode.LifeStylePl;
				case MarketingModel.RIC_64_1:
					return ZenvarelModelCode.UNIQUE_1;
				case MarketingModel.RIC_64_2:
					return ZenvarelModelCode.UNIQUE_2;
				case MarketingModel.TwistPl:
					return ZenvarelModelCode.Twist;
				case MarketingModel.Ibpl_1:
					return ZenvarelModelCode.IBPL_1;
				default:
					return null;
			}
		}

		/// <summary>
		/// Bernafon and Unknown aids get alternatives chosen by bin count; a 32-bin E4_Wolverine
		/// aid yields Lof_32, LifeStyle and Ibpl_1, while other bin counts yield nothing. Other
		/// manufacturers yield only their own marketing model.
		/// </summary>
		public IEnumerable<MarketingModel> AvailableAlternateModels
		{
			get
			{
				if (this.Manufacturer == Manufacturer.Bernafon ||
					this.Manufacturer == Manufacturer.Unknown)
				{
					if (this.FftBinCount == 16)
					{
						yield return MarketingModel.LifeRitePl;
						yield return MarketingModel.LifeRitePlA;
					}
					else if (this.FftBinCount == 32)
					{
						yield return MarketingModel.Lof_32;
						yield return MarketingModel.LifeStyle;

						if (this.DspPlatform == HearingAidPlatform.E4_Wolverine)
						{
							yield return MarketingModel.Ibpl_1;
						}
					}
					else if (this.FftBinCount == 64)
					{
						if (this.DspPlatform == HearingAidPlatform.E2)
						{
							yield return MarketingModel.TwistPl;
							yield return MarketingModel.InsioNxPl;
						}
						else
						{
							yield return MarketingModel.RIC_64_1;
							yield return MarketingModel.RIC_64_2;
						}
					}
					else if (this.FftBinCount == 128 && this.FirmwareVersion.Major == 4)
					{
						yield return MarketingModel.Vytal1;
					}
				}
				else
				{
					yield return this.MarketingModel;
				}
			}
		}

		/// <summary>
		/// Facett serials use the manufacturer format; every other model, DORRAVEL or not, is
		/// checked against the Zenvarel digit format.
		/// </summary>
		public bool IsValidSerial(string serial)
		{
			if (this.DorravelCode == DorravelModelCode.Facett)
			{
				return IsValidDorravelManufacturerSerial(serial);
			}
			else
			{
				return IsValidZenvarelSerial(serial);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("", "SA1600:ElementsMustBeDocumented")]
		internal static bool IsValidZenvarelSerial(string serial)
		{
			// Seven or eight digits only: "1234567" passes, "123456789" and "12345a7" fail; both
			// default serials above also pass.
			return serial != null && Regex.IsMatch(serial, @"^\d{7,8}$");
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("", "SA1600:ElementsMustBeDocumented")]
		internal static bool IsValidDorravelManufacturerSerial(string serial)
		{
			// Three digits, three capital letters, four digits, each hyphen optional:
			// "123-ABC-4567" and "123ABC4567" both pass.
			return serial != null && Regex.IsMatch(serial, @"^\d{3}-?[A-Z]{3}-?\d{4}$");
		}

		public bool IsDefaultSerial(string serial)
		{
			if (this.DorravelCode == DorravelModelCode.Facett)
			{
				return serial == DefaultFacettSerial;
			}

			// Outside Facett, E4_Success is compared with the Voyageur default and every other
			// platform with the Wolverine default.
			var defaultSerial = this.DspPlatform == HearingAidPlatform.E4_Success
				? DefaultVoyageurSerial
				: DefaultWolverineSerial;

			return serial == defaultSerial;
		}

		public override bool Equals(object obj)
		{
			// The as-cast gives null for any non-Model object, which the typed overload turns into
			// false.
			return this.Equals(obj as Model);
		}

		public bool Equals(Model other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// DorravelCode depends only on fields compared here, so it needs no separate test; the
			// Mda is compared only through the ZenvarelCode it produces.
			return this.DspPlatform == other.DspPlatform && this.FirmwareVersion == other.FirmwareVersion
				&& this.FftBinCount == other.FftBinCount && this.Manufacturer == other.Manufacturer
				&& this.ZenvarelCode == other.ZenvarelCode;
		}

		/// <summary>
		/// Gets the fitting validation context for this model.
		/// </summary>
		/// <param name="thresholds">Thresholds used to compute the maximum output levels.</param>
		/// <param name="fittingPurpose">Fitting purpose.</param>
		/// <param name="currentTubeFamily">The current tube family.</param>
		/// <returns>The fitting validation context.</returns>
		public FittingValidationContext GetValidationContext(IDictionary<int, int> thresholds, ProgramCode fittingPurpose, TubeFamily currentTubeFamily)
		{
			// Order matters: a 64-bin RIC_64_2 wins first, the LOF group picks LS or LOF by high
			// power, then InsioNxPl, then Facett, and everything else gets the generic context
			// with a DORRAVEL flag.
			if (this.FftBinCount == 64 && this.MarketingModel == MarketingModel.RIC_64_2)
			{
				return FittingValidationContext.CreateBte64FittingValidationContext(thresholds, fittingPurpose);
			}

			if (this.MarketingModel == MarketingModel.Lof_32 || this.MarketingModel == MarketingModel.LifeRitePl ||
				this.MarketingModel == MarketingModel.Ibpl_1)
			{
				return this.IsHighPowerAid(currentTubeFamily) ?
					FittingValidationContext.CreateLsFittingValidationContext(thresholds, fittingPurpose) :
					FittingValidationContext.CreateLofFittingValidationContext(thresholds, fittingPurpose);
			}

			if (this.MarketingModel == MarketingModel.InsioNxPl)
			{
				return FittingValidationContext.CreateMaestroFittingValidationContext(thresholds, false, fittingPurpose);
			}

			if (this.DorravelCode == DorravelModelCode.Facett)
			{
				return FittingValidationContext.CreateFacettFittingValidationContext(
					thresholds, this.IsHighPowerAid(currentTubeFamily), fittingPurpose);
			}

			return FittingValidationContext.CreateSieFittingValidationContext(
				thresholds, this.IsHighPowerAid(currentTubeFamily), fittingPurpose, this.Manufacturer == Manufacturer.DORRAVEL);
		}

		/// <summary>
		/// These fixed sets are subtracted from the full ProgramCode list by AvailableProgramCodes;
		/// adding a code here removes it from the matching manufacturer branches.
		/// </summary>
		internal static IEnumerable<ProgramCode> ListBasicProgramCodes()
		{
			yield return ProgramCode.RHA;
			yield return ProgramCode.LOUD;
			yield return ProgramCode.QUIET;
			yield return ProgramCode.WNR;
		}

		internal static IEnumerable<ProgramCode> ListMemoryProgramCodes()
		{
			yield return ProgramCode.MemoryProgram1;
			yield return ProgramCode.MemoryProgram2;
		}

		internal static IEnumerable<ProgramCode> ListUserProgramCodes()
		{
			yield return ProgramCode.UserProgram;
		}

		internal static IEnumerable<ProgramCode> ListNoiseTalkPrograms()
		{
			yield return ProgramCode.NoiseToTalk;
		}

		public IEnumerable<ProgramCode> AvailableProgramCodes
		{
			get
			{
				// Starts from every ProgramCode value minus the basic programs; each branch below
				// removes further sets, and Except also drops duplicate values.
				var all = ((ProgramCode[])Enum.GetValues(typeof(ProgramCode))).Except(ListBasicProgramCodes());

				switch (this.Manufacturer)
				{
					case Manufacturer.DORRAVEL:
						// Opal keeps user and memory programs but loses noise-to-talk; other
						// DORRAVEL models lose the user program instead.
						if (this.DorravelCode != null && this.DorravelCode == DorravelModelCode.Opal)
						{
							return all
								.Except(ListNoiseTalkPrograms());
						}
						else
						{
							return all
								.Except(ListUserProgramCodes());
						}

					case Manufacturer.Bernafon:
						// Bernafon aids never get memory programs; InsioNxPl keeps the user
						// program and loses noise-to-talk, the rest the reverse.
						if (this.ZenvarelCode != null && this.ZenvarelCode == ZenvarelModelCode.InsioNxPl)
						{
							return all
								.Except(ListMemoryProgramCodes())
								.Except(ListNoiseTalkPrograms());
						}
						else
						{
							return all
								.Except(ListMemoryProgramCodes())
								.Except(ListUserProgramCodes());
						}

					// Unknown and other manufacturers get the same set as a Bernafon aid that is
					// not InsioNxPl.
					default:
						return all
							.Except(ListMemoryProgramCodes())
							.Except(ListUserProgramCodes());
				}
			}
		}

		/// <summary>
		/// Hashes the same fields Equals compares, so equal models hash alike; a null ZenvarelCode
		/// contributes the enum's zero value.
		/// </summary>
		public override int GetHashCode()
		{
			const int hashMultiplier = 17;

			// evaluate all of "significant" parameters
			int result = unchecked(41 * hashMultiplier) + (int)this.DspPlatform;
			result = (result * hashMultiplier) + this.FirmwareVersion.GetHashCode();
			result = (result * hashMultiplier) + this.FftBinCount;
			result = (result * hashMultiplier) + (int)this.Manufacturer;
			result = (result * hashMultiplier) + (int)this.ZenvarelCode.GetValueOrDefault();

			return result;
		}

		public string DebugName
		{
			get
			{
				// Zenvarel code is named first, then Dorravel, then the manufacturer, giving for
				// example "Unknown Bernafon model 1.2.3 (32-bin E4_Wolverine)".
				string name = "Unknown model";
				if (this.ZenvarelCode != null)
				{
					name = this.ZenvarelCode.ToString();
				}
				else if (this.DorravelCode != null)
				{
					name = this.DorravelCode.ToString();
				}
				else if (this.Manufacturer != Manufacturer.Unknown)
				{
					name = string.Format("Unknown {0} model", this.Manufacturer);
				}

				return string.Format(
					"{0} {1} ({2}-bin {3})",
					name,
					this.FirmwareVersion,
					this.FftBinCount,
					this.DspPlatform);
			}
		}

		public DowngradeLevel DowngradeLevel
		{
			get
			{
				// E4_Success always reports Firmware before any model code is looked at; a
				// DORRAVEL code then always means None.
				if (this.DspPlatform == HearingAidPlatform.E4_Success)
				{
					return DowngradeLevel.Firmware;
				}

				if (this.DorravelCode != null)
				{
					return DowngradeLevel.None;
				}

				if (this.ZenvarelCode != null)
				{
					switch (this.ZenvarelCode.Value)
					{
						case ZenvarelModelCode.Life_6:
						case ZenvarelModelCode.Life_2_RITE:
						case ZenvarelModelCode.RITE_2_BTEStyle:
						case ZenvarelModelCode.BTE_32_EM:
						case ZenvarelModelCode.BTE_32_Acoustic:
						case ZenvarelModelCode.LifeBTEPl:
						case ZenvarelModelCode.RITE_32_HF:
						case ZenvarelModelCode.BTE_32_LOC:
						case ZenvarelModelCode.RITE_32_Acoustic:
						case ZenvarelModelCode.LifeStylePl:
						{
							return DowngradeLevel.Firmware;
						}

						// IBPL_1 is the only code reporting Platform, which DowngradedPlatform
						// leaves as the actual platform.
						case ZenvarelModelCode.IBPL_1:
						{
							return DowngradeLevel.Platform;
						}

						default:
						{
							return DowngradeLevel.None;
						}
					}
				}

				return DowngradeLevel.None;
			}
		}

		/// <summary>
		/// Bin counts must match first; then the same platform, a shared E4_Success after firmware
		/// downgrade, or an E2 and E4_Wolverine pair in either order counts as compatible. An
		/// E4_Wolverine Life_6 aid maps to E4_Success and so matches any E4_Success aid with the
		/// same bin count.
		/// </summary>
		public bool IsTuneupCompatible(Model other)
		{
			if (other == null)
			{
				throw new ArgumentNullException();
			}

			if (this.FftBinCount != other.FftBinCount)
			{
				return false;
			}

			if (this.DspPlatform == other.DspPlatform)
			{
				return true;
			}

			if (DowngradedPlatform(this.DspPlatform, this.DowngradeLevel) == DowngradedPlatform(other.DspPlatform, other.DowngradeLevel))
			{
				return true;
			}

			if (this.DspPlatform == HearingAidPlatform.E2 && other.DspPlatform == HearingAidPlatform.E4_Wolverine)
			{
				return true;
			}

			if (this.DspPlatform == HearingAidPlatform.E4_Wolverine && other.DspPlatform == HearingAidPlatform.E2)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only a Firmware downgrade maps to E4_Success; Platform and None both keep the actual
		/// platform.
		/// </summary>
		private static HearingAidPlatform DowngradedPlatform(HearingAidPlatform actualPlatform, DowngradeLevel downgrade)
		{
			if (downgrade == DowngradeLevel.Firmware)
			{
				return HearingAidPlatform.E4_Success;
			}
			else
			{
				return actualPlatform;
			}
		}
	}
}
