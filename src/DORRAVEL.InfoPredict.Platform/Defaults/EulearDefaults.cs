using System.Collections.Generic;
using System.Linq;

using DORRAVEL.Models.Fitting;

using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.InfoPredict.Platform;
using DORRAVEL.InfoPredict.Platform.Modules;

namespace DORRAVEL.InfoPredict.Defaults
{
	public class EulearDefaults
	{
		#region Construction
		public static EulearDefaults GetDefaults(Model model)
		// The sole function through which external entities may obtain an instance of EulearDefaults
		{
			return new EulearDefaults(model);
		}

		internal EulearDefaults(Model model)
		{
			Model = model;

			CASModule = new CASModule(Model);
			AgcoModule = new AgcoModule(Model);
			ENRModule = new ENRModule(Model);
			FeedbackReductionModule = new FeedbackReductionModule(Model);
			InputModule = new InputModule(Model);
			ISSModule = new ISSModule(Model);
			MCNSModule = new MCNSModule(Model);
			ProgramConfigModule = new ProgramConfigModule(Model);
			TelecoilAgcModule = new TelecoilAgcModule(Model);
			WnrModule = new WnrModule(Model);
			// This array order is the order in which each program's defaults are concatenated.
			AllProgramModules = new IProgramModule[] {
				CASModule,
				AgcoModule,
				ENRModule,
				FeedbackReductionModule,
				InputModule,
				ISSModule,
				MCNSModule,
				ProgramConfigModule,
				TelecoilAgcModule,
				WnrModule
			};

			TunesModule = new TunesModule(Model);
			DeviceConfigModule = new DeviceConfigModule(Model);
			GlobalModules = new GlobalModules(Model);
			LoggingModule = new LoggingModule(Model);
			ProgramsModule = new ProgramsModule(Model);
			MfiModule = new MfiModule(Model);
			AllGlobalModules = new IGlobalModule[] {
				TunesModule,
				DeviceConfigModule,
				GlobalModules,
				LoggingModule,
				ProgramsModule,
				MfiModule 
			};

			DefaultTunes = TunesModule.Defaults;
			// SelectMany is lazy, so these sequences are rebuilt from the modules on every
			// enumeration.
			GlobalDefaults = AllGlobalModules.SelectMany(m => m.Defaults);
			// ToDictionary throws if AvailableProgramCodes holds the same code twice.
			ProgramDefaults = model.AvailableProgramCodes.ToDictionary(
				code => code,
				code => AllProgramModules.SelectMany(m => m.GetDefaults(code))
			);
		}
		#endregion

		#region Constituent Modules
		public Model Model { get; }
		public IEnumerable<KeyValuePair<string, string>> GlobalDefaults { get; }
		public IEnumerable<KeyValuePair<string, string>> DefaultTunes { get; }

		/// <summary>
		/// Throws ArgumentException for levels outside [0, 150] before any tune is rewritten.
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> GetDefaultTunesAtLevel(int level_dBSPL)
		{
			Tunes.ThrowIfOutsideEulearRange(level_dBSPL);
			return Tunes.GetDefaultTunesWithLevel(DefaultTunes, level_dBSPL);
		}

		/// <summary>
		/// Gives the level in the identifier's low 8 bits. Unrecognised or out-of-int-range
		/// identifiers give 70, e.g. 582 gives 70.
		/// </summary>
		public static int GetTuneLevelFromCustomId(decimal customId)
		{
			return Tunes.GetDetailsFromIdentifier(customId).Item2;
		}

		public IReadOnlyDictionary<ProgramCode, IEnumerable<KeyValuePair<string, string>>> ProgramDefaults
		{
			get;
		}

		public IProgramModule CASModule { get; }
		public IProgramModule AgcoModule { get; }
		public IProgramModule<EnrPresets> ENRModule { get; }
		public IProgramModule<FeedbackReductionPreset> FeedbackReductionModule { get; }
		public IProgramModule<InputModuleData> InputModule { get; }
		public IProgramModule<IssPresets> ISSModule { get; }
		public IProgramModule MCNSModule { get; }
		public IProgramModule ProgramConfigModule { get; }
		public IProgramModule<TelecoilAGCPresets> TelecoilAgcModule { get; }
		public IProgramModule<WnrPresets> WnrModule { get; }
		public IEnumerable<IProgramModule> AllProgramModules { get; }

		public IGlobalModule TunesModule { get; }
		public IGlobalModule DeviceConfigModule { get; }
		public IGlobalModule GlobalModules { get; }
		public IGlobalModule LoggingModule { get; }
		public IGlobalModule ProgramsModule { get; }
		public IGlobalModule MfiModule { get; }
		public IEnumerable<IGlobalModule> AllGlobalModules { get; }

		#endregion

		#region Defaults to be ignored
		public bool IsQualifiedIdentifierIgnored(string qualifiedIdentifier)
			=> ManifestFileDefaults.IsQualifiedIdentifierIgnored(qualifiedIdentifier);
		#endregion
	}
}
