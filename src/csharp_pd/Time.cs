/*
 * Holds a point in time as seven public int fields and ranks two Time values field by field. Year
 * is compared first, then month, date, day, hours, minutes and seconds, and the first field that
 * differs decides. _oRank, CompareTo and the less-than tests are built on that ranking. Equality
 * compares all seven fields.
 */
namespace Ralroza {
using System;

[Serializable]
public sealed class Time : _eStorable {
  public int seconds, minutes, hours, day, date, month, year;
  /// <summary>
  /// The same instance ranks same at once. Otherwise each nested level returns the first field rank
  /// that is not same. Example: equal years with months 3 against 5 give below, whatever the later
  /// fields hold.
  /// </summary>
  public _eRank _lRank(Time rhs) {
    if (this == rhs) return _eRank.same; {
      {
        _eRank yearRank = _eSystem._oRank(year, rhs.year);
        if (yearRank == _eRank.same) {
          {
            _eRank monthRank = _eSystem._oRank(month, rhs.month);
            if (monthRank == _eRank.same) {
              {
                _eRank dateRank = _eSystem._oRank(date, rhs.date);
                if (dateRank == _eRank.same) {
                  {
                    _eRank dayRank = _eSystem._oRank(day, rhs.day);
                    if (dayRank == _eRank.same) {
                      {
                        _eRank hoursRank = _eSystem._oRank(hours, rhs.hours);
                        if (hoursRank == _eRank.same) {
                          {
                            _eRank minutesRank = _eSystem._oRank(minutes,
                              rhs.minutes);
                            // Seconds decide only when every earlier field ranks same.
                            return minutesRank == _eRank.same ?
                              _eSystem._oRank(seconds, rhs.seconds) :
                              minutesRank;
                          }
                        } else {
                          return hoursRank;
                          }
                        }
                      } else {
                        return dayRank;
                        }
                      }
                    } else {
                      return dateRank;
                      }
                    }
                  } else {
                    return monthRank;
                    }
                  }
                } else {
                  return yearRank;
                  }
                }
              }
            }

            public override _eRank _oRank(Object _lArg) {
              // Time arguments get the field-wise ranking, and anything else goes to the base
              // _oRank.
              return _lArg is Time ? _lRank((Time)_lArg) : base._oRank(_lArg);
            }

            public override int CompareTo(object _lArg) {
              // CompareTo maps the rank to an int through RankToInt, so sorting agrees with
              // _oRank.
              return _eSystem.RankToInt(_oRank(_lArg));
            }

            /// <summary>
            /// Builds labelled text in the order year, month, date, day, hours, minutes, seconds.
            /// </summary>
            public override _eSeq<char> toString() {
              return ((((_eSystem._lString("Year=")._oPlusPlus(_eSystem._ltoString(year))).
                _oPlusPlus(_eSystem._lString(";Month="))).
                _oPlusPlus(_eSystem._ltoString(month))).
                _oPlusPlus(_eSystem._lString(";Date="))).
                _oPlusPlus(_eSystem._ltoString(date))._oPlusPlus(_eSystem._lString(
                  ";Day="))._oPlusPlus(_eSystem._ltoString(day))._oPlusPlus(
                    _eSystem._lString(";Hour="))._oPlusPlus(_eSystem._ltoString(hours))
                        ._oPlusPlus(_eSystem._lString(";Min="))._oPlusPlus(
                          _eSystem._ltoString(minutes))._oPlusPlus(_eSystem._lString(
                            ";Sec="))._oPlusPlus(_eSystem._ltoString(seconds));
            }

            //- - - - Abstraction constructor(s) - - - -

            public Time(int _vseconds, int _vminutes, int _vhours, int _vday,
                     int _vdate, int _vmonth, int _vyear)
          {
            seconds = _vseconds;
            minutes = _vminutes;
            hours = _vhours;
            day = _vday;
            date = _vdate;
            month = _vmonth;
            year = _vyear;
          }

          public bool _lEqual(Time _vArg_4_9) {
            return this == _vArg_4_9 ?
                     true :
                     (_vArg_4_9.seconds == this.seconds
                   && _vArg_4_9.minutes == this.minutes
                   && _vArg_4_9.hours == this.hours
                   && _vArg_4_9.day == this.day
                   && _vArg_4_9.date == this.date
                   && _vArg_4_9.month == this.month
                   && _vArg_4_9.year == this.year);
          }

          public bool _oLess(Time _vArg_4_9) {
            // True only when this ranks below the argument.
            return _oRank(_vArg_4_9) == _eRank.below;
          }

          public bool _oLessOrEqual(Time _vArg_4_9) {
            // True unless this ranks above, so equal times count.
            return !(_oRank(_vArg_4_9) == _eRank.above);
          }

          /// <summary>
          /// Exact type check: only a Time can be equal, and then by all seven fields.
          /// </summary>
          public override bool Equals(Object _lArg) {
            return (_lArg == this)
                   ||
                   (_lArg != null
                    && _lArg.GetType() == typeof(Time)
                    && this._lEqual((Time)_lArg));
          }
        }
      }
