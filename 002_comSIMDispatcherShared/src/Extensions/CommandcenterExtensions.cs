/*
 * Extension methods on Commandcenter that build its display name, scale a routed drive time by the
 * center's speed percentages, and check a center's whole configuration. GetErrors takes the center
 * plus its related units, POIs, status pages, mission loads, keywords and radio groups, runs a
 * fixed series of checks and gathers one CommandcenterError per finding at Error, Warning or
 * Information level. It calls CalculateAdjustedDriveDuration itself to append two Information
 * entries that show what the speed settings do to a 12-minute route. Nothing is saved or changed;
 * the result is a new list.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class CommandcenterExtensions
{
    /// <summary>
    /// Joins the category's label with the center name, separated by one space. The label is the
    /// Display attribute description, or the enum name when none is set. A null Name leaves a
    /// trailing space.
    /// </summary>
    public static string GetFullName(this Commandcenter commandcenter)
    {
        return commandcenter.Category.GetDisplayDescription() + " " + commandcenter.Name;
    }
    /// <summary>
    /// Scales a duration by a speed percentage where 100 means unchanged. Both branches below
    /// reduce to percent / 100: a car at 80 turns 12 minutes into 9.6, a truck at 250 is clamped to
    /// 200 and gives 24, and a value of 30 is raised to 50 and gives 6.
    /// </summary>
    public static double CalculateAdjustedDriveDuration(this Commandcenter commandcenter, double duration, bool isTruck, bool isSireneOn)
    {
        double adjustment = 1.0;
        var percent = isTruck ? commandcenter.UnitSpeedTruckPercent : commandcenter.UnitSpeedCarPercent;

        // With the siren on, the siren percentage for the same vehicle kind replaces the normal
        // one rather than being added to it.
        if (isSireneOn)
        {
            percent = isTruck ? commandcenter.UnitSpeedTruckSirenePercent : commandcenter.UnitSpeedCarSirenePercent;
        }

        // Clamping keeps the factor within 0.5 to 2.0, so no setting can make a trip faster than
        // half or slower than double the routed time.
        if (percent < 50)
        {
            percent = 50;
        }
        if (percent > 200)
        {
            percent = 200;
        }
        // At exactly 100 neither branch runs and the factor stays 1.0.
        if (percent > 100)
        {
            adjustment = 1.0 + (Convert.ToDouble(percent) - 100) / 100;
        }
        else if (percent < 100)
        {
            adjustment = 1.0 - (100 - Convert.ToDouble(percent)) / 100;
        }

        return duration * adjustment;
    }
    /// <summary>
    /// Every related list is optional. A null list skips the checks that walk it, while the
    /// emptiness checks treat null and empty alike. Any exception raised during the checks is
    /// caught, and the entries gathered up to that point are returned.
    /// </summary>
    public static List<CommandcenterError> GetErrors(this Commandcenter commandcenter, IList<Unit>? units, IList<Poi>? pois, IList<Statuspage>? statuspages, IList<Missionload>? missionloads, IList<Keyword>? keywords, IList<Radiogroup>? radiogroups)
    {
        var commandcenterErrors = new List<CommandcenterError>();

        try
        {

            commandcenterErrors.Clear();

            // Both counts must be at least 1; zero or negative values are Errors.
            if (commandcenter.MaxPlayers < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Die Anzahl der Spieler pro Sitzung ist kleiner als 1. Niemand kann einer Sitzung beitreten."
                });
            }

            if (commandcenter.KeywordsPerOperation < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Die Anzahl der Stichwörter ist kleiner als 1. Es können keine Stichwörter verwendet werden."
                });
            }
            // At least one of the three dispatch categories must be on; the entry appears only
            // when all three are off.
            if (!commandcenter.DispatchAmbulance && !commandcenter.DispatchPatient && !commandcenter.DispatchFire)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Alle Einsatzkategorien sind deaktiviert. Es werden keine Einsätze generiert."
                });
            }

            // A name made only of whitespace counts as missing.
            if (String.IsNullOrWhiteSpace(commandcenter.Name))
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Die Leitstelle hat keinen Namen."
                });
            }

            // Either a loaded Address object or just an AddressId is enough; the entry appears
            // only when both are absent.
            if (commandcenter.Address == null && !commandcenter.AddressId.HasValue)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Die Leitstelle hat keinen Adresse."
                });
            }
            // Matching is a substring test against the lower-cased name, so "Contest Nord" is
            // caught by "test". The entry "ils " ends in a space, so it matches only where a space
            // follows those letters.
            List<string> forbiddenWords = new List<string>()
            {
                "offiziell", "demo", "version", "arbeit", "zentrale", "leitstelle", "aufbau", "bearbeitung", "alpha", "beta", "[wip]", "(wip)", "test", "ils "
            };

            foreach (var word in forbiddenWords)
            {

                // A null Name gives null here, and null == true is false, so a missing name skips
                // this test.
                if (commandcenter.Name?.ToLower().Contains(word) == true)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Error,
                        Text = "Der Leitstellenname enthält verbotene Wörter."
                    });

                    // Stops at the first hit, so a name with several listed words still yields a
                    // single entry.
                    break;
                }
            }

            // Max must be strictly greater than min; equal values such as 5 and 5 are flagged. The
            // main and second pairs are checked separately and share one message.
            if (commandcenter.ResponseTimeMainMax <= commandcenter.ResponseTimeMainMin)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Die Ausrückezeit (max) muss hoher sein als Ausrückezeit (min)."
                });
            }
            if (commandcenter.ResponseTimeSecondMax <= commandcenter.ResponseTimeSecondMin)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Die Ausrückezeit (max) muss hoher sein als Ausrückezeit (min)."
                });
            }

            // Fails only when all three call texts are blank; one filled text is enough. The
            // call-number check below follows the same rule.
            if (String.IsNullOrWhiteSpace(commandcenter.CallTextEmergency) && String.IsNullOrWhiteSpace(commandcenter.CallTextPatient) && String.IsNullOrWhiteSpace(commandcenter.CallTextOffice))
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Es müssen Einleitungstexte angegeben sein (Telefonate)."
                });
            }

            if (String.IsNullOrWhiteSpace(commandcenter.CallNumberEmergency) && String.IsNullOrWhiteSpace(commandcenter.CallNumberOffice) && String.IsNullOrWhiteSpace(commandcenter.CallNumberPatient))
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Es müssen Rufnummern angegeben sein (Telefonate)."
                });
            }
            if (commandcenter.CustomEquipments != null)
            {
                foreach (var customEquipment in commandcenter.CustomEquipments)
                {
                    // Counts every entry with the same Number, so each member of a duplicate group
                    // adds its own entry. Two slots numbered 3 give two identical messages; three
                    // give three.
                    if (commandcenter.CustomEquipments.Count(v => v.Number == customEquipment.Number) > 1)
                    {
                        commandcenterErrors.Add(new CommandcenterError()
                        {
                            Level = CommandcenterErrorLevel.Error,
                            Text = $"Die Slot-Nummer {customEquipment.Number} bei eigenen Ausrüstungen ist mehrfach vergeben."
                        });
                    }
                }
            }
            // An empty or null area list produces only this entry, because the per-area loop below
            // then has nothing to visit.
            if (commandcenter.Areas == null || commandcenter.Areas.Count < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Es wurde kein Einsatzgebiet festgelegt."
                });
            }
            if (commandcenter.Languages == null || commandcenter.Languages.Count < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Es wurden keine Sprachen für Notfallszenarien ausgewählt."
                });
            }

            if (commandcenter.Areas != null)
            {
                foreach (var area in commandcenter.Areas)
                {
                    // Each area whose Increase is below 1, such as 0, gets its own Information
                    // entry naming its district and zip.
                    if (area.Increase < 1)
                    {
                        commandcenterErrors.Add(new CommandcenterError()
                        {
                            Level = CommandcenterErrorLevel.Information,
                            Text = $"Das Einsatzgebiet {area.DistrictName} ({area.DistrictZip}) ist mit einem Einsatzaufkommen von {area.Increase} angegeben. Einsätze werden in diesem Gebiet nicht generiert."
                        });
                    }
                }
            }

            // Mission loads are only checked for presence; their contents are not inspected here.
            if (missionloads == null || missionloads.Count < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Warning,
                    Text = "Es ist kein Einsatzaufkommen festgelegt. Es werden keine Einsätze generiert."
                });
            }
            if (keywords == null || keywords.Count < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Warning,
                    Text = "Es sind keine Stichwörter festgelegt. Es können keine Einsätze angelegt werden."
                });
            }
            // The three flags record whether any keyword is marked for each automatic mission
            // type, and one keyword may set several. An empty list leaves all three false, so it
            // yields the warning above plus all three missing-type warnings.
            if (keywords != null)
            {
                bool bosKeyword = false;
                bool bosAmbulanceLyingKeyword = false;
                bool bosAmbulanceSittingKeyword = false;
                foreach (var keyword in keywords)
                {
                    if (keyword.IsForAmbulanceLying)
                    {
                        bosAmbulanceLyingKeyword = true;
                    }
                    if (keyword.IsForFireAlarmSystem)
                    {
                        bosKeyword = true;
                    }
                    if (keyword.IsForAmbulanceSitting)
                    {
                        bosAmbulanceSittingKeyword = true;
                    }
                }
                if (!bosAmbulanceSittingKeyword)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Warning,
                        Text = "Es ist kein Stichwort für automatische Einsätze \"Krankentransport (sitzend)\" vorhanden."
                    });
                }
                if (!bosAmbulanceLyingKeyword)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Warning,
                        Text = "Es ist kein Stichwort für automatische Einsätze \"Krankentransport (liegend)\" vorhanden."
                    });
                }
                if (!bosKeyword)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Warning,
                        Text = "Es ist kein Stichwort für automatische Einsätze \"Brandmeldeanlage\" vorhanden."
                    });
                }
            }
            if (pois == null || pois.Count < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Warning,
                    Text = "Es ist keine POI angelegt. Es können keine Einsätze erstellt und Rettungsmittel angelegt werden."
                });
            }
            // One pass over the POIs sets a flag for each category, counts hospitals and checks
            // each POI's coordinates and departments. An empty list yields the "none" warning
            // above plus every missing-category entry and the hospital-count error.
            if (pois != null)
            {

                bool bosPoiInCategoryNursingHome = false;
                bool bosPoiInCategoryGP = false;
                bool bosPoiInCategoryHemodialysis = false;
                bool bosPoiInCategoryAmbulatedCenter = false;
                bool bosPoiInCategoryRehabClinic = false;
                bool bosPoiInCategoryHospitalCareMax = false;
                bool bosPoiInCategoryFireAlarmSystem = false;
                int countHospitals = 0;
                bool bosPoiInCategoryHospitalExternalHospital = false;

                foreach (var poi in pois)
                {
                    if (poi.Category == PoiCategory.Altenheim)
                    {
                        bosPoiInCategoryNursingHome = true;
                    }
                    if (poi.Category == PoiCategory.Arztpraxis)
                    {
                        bosPoiInCategoryGP = true;
                    }
                    if (poi.Category == PoiCategory.Dialysezentrum)
                    {
                        bosPoiInCategoryHemodialysis = true;
                    }
                    if (poi.Category == PoiCategory.AmbulantesZentrum)
                    {
                        bosPoiInCategoryAmbulatedCenter = true;
                    }
                    if (poi.Category == PoiCategory.Rehaklinik)
                    {
                        bosPoiInCategoryRehabClinic = true;
                    }
                    if (poi.Category == PoiCategory.Krankenhaus)
                    {
                        countHospitals++;
                    }
                    // Max-care and external hospitals also count toward countHospitals above. A
                    // max-care hospital and a separate external hospital together therefore meet
                    // the two-hospital minimum.
                    if (poi.Category == PoiCategory.Krankenhaus && poi.MaxCareHospital)
                    {
                        bosPoiInCategoryHospitalCareMax = true;
                    }
                    if (poi.Category == PoiCategory.Krankenhaus && poi.ExternalHospital)
                    {
                        bosPoiInCategoryHospitalExternalHospital = true;
                    }
                    // This flag reads the POI's own FireAlarmSystem field, whatever its category.
                    if (poi.FireAlarmSystem)
                    {
                        bosPoiInCategoryFireAlarmSystem = true;
                    }
                    // Zero in either coordinate is treated as unset. The explicit zero test
                    // matters for longitude, since 0 lies inside -15..20. Otherwise latitude must
                    // lie within 40..60 and longitude within -15..20, bounds included, and each
                    // failing POI adds its own Error.
                    if (poi.Lat == 0 || poi.Lng == 0 || poi.Lat < 40 || poi.Lat > 60 || poi.Lng < -15 || poi.Lng > 20)
                    {
                        commandcenterErrors.Add(new CommandcenterError()
                        {
                            Level = CommandcenterErrorLevel.Error,
                            Text = $"Die Koordinanten für den POI \"{poi}\" sind falsch."
                        });
                    }
                    // Only hospitals that are not max-care need departments; a max-care hospital
                    // passes with none.
                    if (poi.Category == PoiCategory.Krankenhaus)
                    {
                        if (!poi.MaxCareHospital)
                        {
                            if (poi.HospitalDepartments == null || poi.HospitalDepartments.Count < 1)
                            {
                                commandcenterErrors.Add(new CommandcenterError()
                                {
                                    Level = CommandcenterErrorLevel.Warning,
                                    Text = $"Das Krankenhaus \"{poi}\" hat keine Fachabteilungen."
                                });
                            }
                        }
                    }
                }
                // A missing nursing home, max-care hospital or external hospital is an Error; the
                // other missing categories and the fire-alarm check are only Warnings.
                if (!bosPoiInCategoryNursingHome)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Error,
                        Text = "Es ist kein POI der Kategorie \"Altenheim\" vorhanden."
                    });
                }
                if (!bosPoiInCategoryGP)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Warning,
                        Text = "Es ist kein POI der Kategorie \"Arztpraxis\" vorhanden."
                    });
                }
                if (!bosPoiInCategoryHemodialysis)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Warning,
                        Text = "Es ist kein POI der Kategorie \"Dialysezentrum\" vorhanden."
                    });
                }
                if (!bosPoiInCategoryAmbulatedCenter)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Warning,
                        Text = "Es ist kein POI der Kategorie \"Ambulantes Zentrum\" vorhanden."
                    });
                }
                if (!bosPoiInCategoryRehabClinic)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Warning,
                        Text = "Es ist kein POI der Kategorie \"Rehaklinik\" vorhanden."
                    });
                }
                if (!bosPoiInCategoryHospitalCareMax)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Error,
                        Text = "Es ist kein Krankenhaus der Maximalversorgung vorhanden."
                    });
                }
                if (!bosPoiInCategoryHospitalExternalHospital)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Error,
                        Text = "Es ist kein externes Krankenhaus vorhanden."
                    });
                }
                if (!bosPoiInCategoryFireAlarmSystem)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Warning,
                        Text = "Es sind keine POI mit Brandmeldeanlagen vorhanden."
                    });
                }

                // Counts every Krankenhaus POI whatever its flags, so a single hospital, even a
                // max-care one, still fails.
                if (countHospitals < 2)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Error,
                        Text = "Es müssen mindestens 2 Krankenhäuser angelegt sein."
                    });
                }
            }
            // As with keywords and POIs, an empty list gives this warning, and the per-unit loop
            // below then has nothing to check.
            if (units == null || units.Count < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Warning,
                    Text = "Es sind keine Rettungsmittel angelegt. Es können keine Einsätze abgearbeitet werden."
                });
            }
            // Each unit's checks are independent, so one unit can add several entries. Ids below 1
            // are treated as unassigned.
            if (units != null)
            {

                foreach (var unit in units)
                {
                    // Only units set to serve in their duty periods must have some; other duty
                    // options may have none.
                    if (unit.DutyOptions == UnitDutyOptions.OnlyOnPeriods)
                    {
                        if (unit.Dutyperiods == null || unit.Dutyperiods.Count < 1)
                        {
                            commandcenterErrors.Add(new CommandcenterError()
                            {
                                Level = CommandcenterErrorLevel.Warning,
                                Text = $"Das Rettungsmittel \"{unit}\" ist nach Dienstzeiten im Dienst, jedoch sind keine Dienstzeiten angegeben (dauerhaft Status 6)."
                            });
                        }
                    }
                    // Periods are range-checked whenever present, whatever the unit's duty option.
                    if (unit.Dutyperiods != null)
                    {

                        foreach (var dutyperiod in unit.Dutyperiods)
                        {
                            // Hour 24 passes these bounds on purpose (an end at midnight), so only
                            // negatives, hours above 24 and minutes above 59 are flagged.
                            bool bosInvalid = dutyperiod.HourEnd > 24 || dutyperiod.HourEnd < 0 ? true : false;

                            if (dutyperiod.HourStart > 24 || dutyperiod.HourStart < 0)
                            {
                                bosInvalid = true;
                            }
                            if (dutyperiod.MinuteStart > 59 || dutyperiod.MinuteStart < 0)
                            {
                                bosInvalid = true;
                            }
                            if (dutyperiod.MinuteEnd > 59 || dutyperiod.MinuteEnd < 0)
                            {
                                bosInvalid = true;
                            }
                            // All four range tests feed one flag, so a period with several bad
                            // values adds a single entry.
                            if (bosInvalid)
                            {
                                commandcenterErrors.Add(new CommandcenterError()
                                {
                                    Level = CommandcenterErrorLevel.Warning,
                                    Text = $"Das Rettungsmittel \"{unit}\" mit der Dienstzeit \"{dutyperiod}\" hat falsche Stunden-/ Minutenangaben."
                                });
                            }
                        }
                    }

                    if (unit.RadiogroupId < 1)
                    {
                        commandcenterErrors.Add(new CommandcenterError()
                        {
                            Level = CommandcenterErrorLevel.Error,
                            Text = $"Das Rettungsmittel \"{unit}\" ist keiner Digitalfunkgruppe zugeordnet."
                        });
                    }
                    if (unit.PoiId < 1)
                    {
                        commandcenterErrors.Add(new CommandcenterError()
                        {
                            Level = CommandcenterErrorLevel.Error,
                            Text = $"Das Rettungsmittel \"{unit}\" ist keinem Standort zugeordnet."
                        });
                    }

                    // Only the PickUpAtPoi doctor option needs a DoctorPoiId; other options ignore
                    // it.
                    if (unit.DoctorOption == UnitDoctorOption.PickUpAtPoi && unit.DoctorPoiId < 1)
                    {
                        commandcenterErrors.Add(new CommandcenterError()
                        {
                            Level = CommandcenterErrorLevel.Error,
                            Text = $"Das Rettungsmittel \"{unit}\" soll einen Arzt bei einem Abholpunkt aufnehmen, jedoch ist kein Abholpunkt festgelegt."
                        });
                    }
                }
            }
            // Radio groups are required, so an empty list is an Error here, not a Warning.
            if (radiogroups == null || radiogroups.Count < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Es sind keine Digitalfunkgruppen angelegt. Es können keine Rettungsmittel zugeordnet werden."
                });
            }
            if (radiogroups != null)
            {

                // Exactly one radio group must be the call group; zero and two or more give the
                // same message. An empty list has zero, so it produces both this entry and the one
                // above.
                if (radiogroups.Count(v => v.IsCommandcenterCallGroup == true) != 1)
                {
                    commandcenterErrors.Add(new CommandcenterError()
                    {
                        Level = CommandcenterErrorLevel.Error,
                        Text = "Es sind mehrere oder keine Anrufgruppen festgelegt."
                    });
                }
            }
            if (statuspages == null || statuspages.Count < 1)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Warning,
                    Text = "Es sind keine Statusseiten angelegt. Es werden keine Rettungsmittel dargestellt."
                });
            }
            // Runs only when both lists are non-null. A unit counts as listed when any status
            // page's Units holds an entry whose UnitId equals the unit's Id. With an empty
            // status-page list, every unit gets an Information entry.
            if (statuspages != null && units != null)
            {

                foreach (var unit in units)
                {
                    bool isInStatusPage = false;

                    foreach (var statuspage in statuspages)
                    {
                        if (statuspage.Units != null)
                        {
                            foreach (var statuspageUnit in statuspage.Units)
                            {
                                if (statuspageUnit.UnitId == unit.Id)
                                {
                                    isInStatusPage = true;
                                    // Leaves only the scan of this page's units; the outer loop
                                    // still visits the remaining pages, which cannot clear a flag
                                    // already set.
                                    break;
                                }
                            }
                        }
                    }
                    if (!isInStatusPage)
                    {
                        commandcenterErrors.Add(new CommandcenterError()
                        {
                            Level = CommandcenterErrorLevel.Information,
                            Text = $"Das Rettungsmittel {unit} ist in keiner Statusseite hinterlegt."
                        });
                    }
                }
            }
            // The four transport shares must add to exactly 100. For example, 60 + 20 + 10 + 10
            // passes, while 60 + 20 + 10 + 5 = 95 fails.
            if (commandcenter.PatientHospitalizationPercent + commandcenter.PatientHospitalDischargePercent + commandcenter.PatientHospitalTransferPercent + commandcenter.PatientHospitalAmbulantPercent != 100)
            {
                commandcenterErrors.Add(new CommandcenterError()
                {
                    Level = CommandcenterErrorLevel.Error,
                    Text = "Die Aufteilung der KTW-Einsätze müssen in der Summe 100% ergeben."
                });
            }
            // Appended whenever the checks above finish without an exception. It runs a sample
            // 12-minute route through CalculateAdjustedDriveDuration for a car and a truck without
            // siren and rounds to two decimals. With car 80 and truck 120, the text reads 9.6 and
            // 14.4.
            commandcenterErrors.Add(new CommandcenterError()
            {
                Level = CommandcenterErrorLevel.Information,
                Text = $"Eine Strecke, die laut Routenplaner 12 Minuten dauern würde, wird durch ein Rettungsmittel OHNE Sonder-/ Wegerechte in {Math.Round(CalculateAdjustedDriveDuration(commandcenter, 12, false, false),2)} Minuten (PKW) und {Math.Round(CalculateAdjustedDriveDuration(commandcenter, 12, true, false), 2)} Minuten (LKW) zurückgelegt."
            });
            // Same sample with the siren percentages; a car siren value of 150 gives 18 minutes.
            commandcenterErrors.Add(new CommandcenterError()
            {
                Level = CommandcenterErrorLevel.Information,
                Text = $"Eine Strecke, die laut Routenplaner 12 Minuten dauern würde, wird durch ein Rettungsmittel MIT Sonder-/ Wegerechte in {Math.Round(CalculateAdjustedDriveDuration(commandcenter, 12, false, true),2)} Minuten (PKW) und {Math.Round(CalculateAdjustedDriveDuration(commandcenter, 12, true, true), 2)} Minuten (LKW) zurückgelegt."
            });
        }
        catch
        {
        }
        // Entries stay in check order, with levels mixed rather than grouped by severity.
        return commandcenterErrors;
    }
}
