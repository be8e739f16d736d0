// What a caller does: identify a DORRAVEL Facett from its firmware info, describe it, read its factory defaults
// and its default MDA.
using System;
using System.Linq;
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.InfoPredict.Platform;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;

// Firmware info as a device would report it. The version packs 4, 1 and 8 into one number: (4 <<
// 16) | (1 << 8) | 8 = 262144 + 256 + 8 = 262408. The top part, 4, matches
// DorravelModelCode.Facett, since those codes follow the firmware's major version. ManufacturerId
// 3002 matches Manufacturer.DORRAVEL.
var firmwareInfo = new PropertyItem[]
{
	new NumericPropertyItem(GetFirmwareInfoActionIds.Out.FirmwareVersion, (4 << 16) | (1 << 8) | 8),
	new NumericPropertyItem(GetFirmwareInfoActionIds.Out.ManufacturerId, 3002),
	new NumericPropertyItem(GetFirmwareInfoActionIds.Out.NumberOfFftBins, 64),
};
var model = new Model(HearingAidPlatform.E2, firmwareInfo, null);

Console.WriteLine($"Model: {model.DebugName}, marketed as {model.MarketingModel}");
Console.WriteLine($"Programs: {string.Join(", ", model.AvailableProgramCodes)}");

var defaults = EulearDefaults.GetDefaults(model);
Console.WriteLine($"Global defaults: {defaults.GlobalDefaults.Count()}");
Console.WriteLine($"Defaults of the {ProgramCode.Music} program:");
// Indexing ProgramDefaults directly assumes Music has an entry for this model. Not every program
// code is a key: the tests expect a Facett to have no UserProgram entry.
foreach (var property in defaults.ProgramDefaults[ProgramCode.Music])
{
	Console.WriteLine($"  {property.Key}: {property.Value}");
}

// The tests expect GetDefault to throw for a model without a default MDA. That is
// ArgumentException for a known model such as Opal, and InvalidOperationException for some
// unrecognised platform and manufacturer pairs.
var mda = Mda.GetDefault(model);
Console.WriteLine($"Default MDA: serial {mda.Serial}, client {mda.ClientName} (real name: {mda.IsRealClientName})");
Console.WriteLine($"  program codes: {string.Join(", ", mda.ProgramCodes.Select(p => $"{p.Key}={p.Value}"))}");
