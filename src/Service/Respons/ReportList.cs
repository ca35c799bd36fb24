/*
 * Holds one row of a tabular report as one hundred string cells, Column1 to Column100, which every
 * method here reads or writes as the shared state of the instance. Cells are loaded by position
 * from an array or list (fromArray, fromList), read back in the same order through toArray, looked
 * up by property name in getColumnName, and searched as a whole by CekFilter. fromArrayAdd instead
 * folds another row into this one, passing each pair of cells through HitungData so that the row
 * keeps a running whole-number sum per column. Because fromArrayAdd builds on the current cell
 * values, a fresh instance, whose cells are all empty strings, starts every sum at zero.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    /// <summary>
    /// Derives from ResponseMain and adds a fixed-width row. Index i in arrays and lists maps to
    /// property Column(i+1), so index 0 is Column1 and index 99 is Column100. toArray, fromArray,
    /// fromList and fromArrayAdd all use this mapping, so it must stay the same in all four if a
    /// column is added or moved, or a round trip through them will shift values between cells.
    /// </summary>
    public class ReportList : ResponseMain
    {
        /// <summary>
        /// Every cell starts as an empty string rather than null. HitungData reads an empty cell as
        /// zero, and CekFilter calls ToLower on each cell, so a cell that is never filled still
        /// takes part in both without error.
        /// </summary>
        public string Column1 { get; set; } = "";
        public string Column2 { get; set; } = "";
        public string Column3 { get; set; } = "";
        public string Column4 { get; set; } = "";
        public string Column5 { get; set; } = "";
        public string Column6 { get; set; } = "";
        public string Column7 { get; set; } = "";
        public string Column8 { get; set; } = "";
        public string Column9 { get; set; } = "";
        public string Column10 { get; set; } = "";
        public string Column11 { get; set; } = "";
        public string Column12 { get; set; } = "";
        public string Column13 { get; set; } = "";
        public string Column14 { get; set; } = "";
        public string Column15 { get; set; } = "";
        public string Column16 { get; set; } = "";
        public string Column17 { get; set; } = "";
        public string Column18 { get; set; } = "";
        public string Column19 { get; set; } = "";
        public string Column20 { get; set; } = "";
        public string Column21 { get; set; } = "";
        public string Column22 { get; set; } = "";
        public string Column23 { get; set; } = "";
        public string Column24 { get; set; } = "";
        public string Column25 { get; set; } = "";
        public string Column26 { get; set; } = "";
        public string Column27 { get; set; } = "";
        public string Column28 { get; set; } = "";
        public string Column29 { get; set; } = "";
        public string Column30 { get; set; } = "";
        public string Column31 { get; set; } = "";
        public string Column32 { get; set; } = "";
        public string Column33 { get; set; } = "";
        public string Column34 { get; set; } = "";
        public string Column35 { get; set; } = "";
        public string Column36 { get; set; } = "";
        public string Column37 { get; set; } = "";
        public string Column38 { get; set; } = "";
        public string Column39 { get; set; } = "";
        public string Column40 { get; set; } = "";
        public string Column41 { get; set; } = "";
        public string Column42 { get; set; } = "";
        public string Column43 { get; set; } = "";
        public string Column44 { get; set; } = "";
        public string Column45 { get; set; } = "";
        public string Column46 { get; set; } = "";
        public string Column47 { get; set; } = "";
        public string Column48 { get; set; } = "";
        public string Column49 { get; set; } = "";
        public string Column50 { get; set; } = "";
        public string Column51 { get; set; } = "";
        public string Column52 { get; set; } = "";
        public string Column53 { get; set; } = "";
        public string Column54 { get; set; } = "";
        public string Column55 { get; set; } = "";
        public string Column56 { get; set; } = "";
        public string Column57 { get; set; } = "";
        public string Column58 { get; set; } = "";
        public string Column59 { get; set; } = "";
        public string Column60 { get; set; } = "";
        public string Column61 { get; set; } = "";
        public string Column62 { get; set; } = "";
        public string Column63 { get; set; } = "";
        public string Column64 { get; set; } = "";
        public string Column65 { get; set; } = "";
        public string Column66 { get; set; } = "";
        public string Column67 { get; set; } = "";
        public string Column68 { get; set; } = "";
        public string Column69 { get; set; } = "";
        public string Column70 { get; set; } = "";
        public string Column71 { get; set; } = "";
        public string Column72 { get; set; } = "";
        public string Column73 { get; set; } = "";
        public string Column74 { get; set; } = "";
        public string Column75 { get; set; } = "";
        public string Column76 { get; set; } = "";
        public string Column77 { get; set; } = "";
        public string Column78 { get; set; } = "";
        public string Column79 { get; set; } = "";
        public string Column80 { get; set; } = "";
        public string Column81 { get; set; } = "";
        public string Column82 { get; set; } = "";
        public string Column83 { get; set; } = "";
        public string Column84 { get; set; } = "";
        public string Column85 { get; set; } = "";
        public string Column86 { get; set; } = "";
        public string Column87 { get; set; } = "";
        public string Column88 { get; set; } = "";
        public string Column89 { get; set; } = "";
        public string Column90 { get; set; } = "";
        public string Column91 { get; set; } = "";
        public string Column92 { get; set; } = "";
        public string Column93 { get; set; } = "";
        public string Column94 { get; set; } = "";
        public string Column95 { get; set; } = "";
        public string Column96 { get; set; } = "";
        public string Column97 { get; set; } = "";
        public string Column98 { get; set; } = "";
        public string Column99 { get; set; } = "";
        /// <summary>
        /// Column100 is the last cell. A data source with more than one hundred values has its
        /// extra values dropped by every loader below, since none of them reads past index 99.
        /// </summary>
        public string Column100 { get; set; } = "";

        /// <summary>
        /// Builds a new 100-element array on every read, in column order, so writing into the
        /// returned array changes no cell, and two reads yield two separate arrays. Passing its
        /// result to fromArray on another instance copies all one hundred cells over, because both
        /// use the same index order.
        /// </summary>
        public string[] toArray { get => new string[] {Column1, Column2, Column3, Column4, Column5, Column6, Column7, Column8, Column9, Column10, Column11, Column12, Column13, Column14, Column15, Column16, Column17, Column18, Column19, Column20, Column21, Column22, Column23, Column24, Column25, Column26, Column27, Column28, Column29, Column30, Column31, Column32, Column33, Column34, Column35, Column36 , Column37, Column38, Column39, Column40, Column41, Column42, Column43, Column44, Column45, Column46, Column47, Column48, Column49, Column50, Column51, Column52, Column53, Column54, Column55, Column56, Column57, Column58, Column59, Column60, Column61, Column62, Column63, Column64, Column65, Column66, Column67, Column68, Column69, Column70, Column71, Column72, Column73, Column74, Column75, Column76, Column77, Column78, Column79, Column80, Column81, Column82, Column83, Column84, Column85, Column86, Column87, Column88, Column89, Column90, Column91, Column92, Column93, Column94, Column95, Column96, Column97, Column98, Column99, Column100 }; }

        /// <summary>
        /// Nested list of rows of the same type. No method in this class reads or fills it, and it
        /// stays null until a caller assigns it.
        /// </summary>
        public List<ReportList> result { get; set; }

        /// <summary>
        /// Overwrites the cells by position from data, Column1 from data[0] up to Column100 from
        /// data[99]. Values are stored as given, so a null element becomes a null cell, and
        /// CekFilter and fromArrayAdd later call methods on the cells. Elements past index 99 are
        /// ignored.
        /// </summary>
        public void fromArray(string[] data) {
            // Any exception ends the copy silently. With a 3-element array, Column1 to Column3
            // take the new values, reading data[3] throws IndexOutOfRangeException, and Column4 to
            // Column100 keep whatever they held before, so a short input does not clear the
            // remaining cells. A null array leaves every cell unchanged.
            try
            {
                // The assignments run in column order, which makes a partial update predictable:
                // every cell before the failing index is set, and none after it.
                Column1 = data[0];
                Column2 = data[1];
                Column3 = data[2];
                Column4 = data[3];
                Column5 = data[4];
                Column6 = data[5];
                Column7 = data[6];
                Column8 = data[7];
                Column9 = data[8];
                Column10 = data[9];
                Column11 = data[10];
                Column12 = data[11];
                Column13 = data[12];
                Column14 = data[13];
                Column15 = data[14];
                Column16 = data[15];
                Column17 = data[16];
                Column18 = data[17];
                Column19 = data[18];
                Column20 = data[19];
                Column21 = data[20];
                Column22 = data[21];
                Column23 = data[22];
                Column24 = data[23];
                Column25 = data[24];
                Column26 = data[25];
                Column27 = data[26];
                Column28 = data[27];
                Column29 = data[28];
                Column30 = data[29];
                Column31 = data[30];
                Column32 = data[31];
                Column33 = data[32];
                Column34 = data[33];
                Column35 = data[34];
                Column36 = data[35];
                Column37 = data[36];
                Column38 = data[37];
                Column39 = data[38];
                Column40 = data[39];
                Column41 = data[40];
                Column42 = data[41];
                Column43 = data[42];
                Column44 = data[43];
                Column45 = data[44];
                Column46 = data[45];
                Column47 = data[46];
                Column48 = data[47];
                Column49 = data[48];
                Column50 = data[49];
                Column51 = data[50];
                Column52 = data[51];
                Column53 = data[52];
                Column54 = data[53];
                Column55 = data[54];
                Column56 = data[55];
                Column57 = data[56];
                Column58 = data[57];
                Column59 = data[58];
                Column60 = data[59];
                Column61 = data[60];
                Column62 = data[61];
                Column63 = data[62];
                Column64 = data[63];
                Column65 = data[64];
                Column66 = data[65];
                Column67 = data[66];
                Column68 = data[67];
                Column69 = data[68];
                Column70 = data[69];
                Column71 = data[70];
                Column72 = data[71];
                Column73 = data[72];
                Column74 = data[73];
                Column75 = data[74];
                Column76 = data[75];
                Column77 = data[76];
                Column78 = data[77];
                Column79 = data[78];
                Column80 = data[79];
                Column81 = data[80];
                Column82 = data[81];
                Column83 = data[82];
                Column84 = data[83];
                Column85 = data[84];
                Column86 = data[85];
                Column87 = data[86];
                Column88 = data[87];
                Column89 = data[88];
                Column90 = data[89];
                Column91 = data[90];
                Column92 = data[91];
                Column93 = data[92];
                Column94 = data[93];
                Column95 = data[94];
                Column96 = data[95];
                Column97 = data[96];
                Column98 = data[97];
                Column99 = data[98];
                // Reached only when data holds at least one hundred elements, and only then is
                // every cell replaced by this call.
                Column100 = data[99];
            }
            catch { }
        }

        /// <summary>
        /// Makes the same positional copy as fromArray, but from a List&lt;string&gt;. Its indexer
        /// throws ArgumentOutOfRangeException past Count instead of IndexOutOfRangeException, and
        /// the catch below treats both alike.
        /// </summary>
        public void fromList(List<string> data)
        {
            // As in fromArray, a list with fewer than one hundred entries fills the leading cells
            // and leaves the rest as they were. A null list changes nothing, because the exception
            // is swallowed.
            try
            {
                // The list is indexed directly, without checking Count first, so the length check
                // is left to the exception handled below; a list of 40 entries sets Column1 to
                // Column40 and then stops.
                Column1 = data[0];
                Column2 = data[1];
                Column3 = data[2];
                Column4 = data[3];
                Column5 = data[4];
                Column6 = data[5];
                Column7 = data[6];
                Column8 = data[7];
                Column9 = data[8];
                Column10 = data[9];
                Column11 = data[10];
                Column12 = data[11];
                Column13 = data[12];
                Column14 = data[13];
                Column15 = data[14];
                Column16 = data[15];
                Column17 = data[16];
                Column18 = data[17];
                Column19 = data[18];
                Column20 = data[19];
                Column21 = data[20];
                Column22 = data[21];
                Column23 = data[22];
                Column24 = data[23];
                Column25 = data[24];
                Column26 = data[25];
                Column27 = data[26];
                Column28 = data[27];
                Column29 = data[28];
                Column30 = data[29];
                Column31 = data[30];
                Column32 = data[31];
                Column33 = data[32];
                Column34 = data[33];
                Column35 = data[34];
                Column36 = data[35];
                Column37 = data[36];
                Column38 = data[37];
                Column39 = data[38];
                Column40 = data[39];
                Column41 = data[40];
                Column42 = data[41];
                Column43 = data[42];
                Column44 = data[43];
                Column45 = data[44];
                Column46 = data[45];
                Column47 = data[46];
                Column48 = data[47];
                Column49 = data[48];
                Column50 = data[49];
                Column51 = data[50];
                Column52 = data[51];
                Column53 = data[52];
                Column54 = data[53];
                Column55 = data[54];
                Column56 = data[55];
                Column57 = data[56];
                Column58 = data[57];
                Column59 = data[58];
                Column60 = data[59];
                Column61 = data[60];
                Column62 = data[61];
                Column63 = data[62];
                Column64 = data[63];
                Column65 = data[64];
                Column66 = data[65];
                Column67 = data[66];
                Column68 = data[67];
                Column69 = data[68];
                Column70 = data[69];
                Column71 = data[70];
                Column72 = data[71];
                Column73 = data[72];
                Column74 = data[73];
                Column75 = data[74];
                Column76 = data[75];
                Column77 = data[76];
                Column78 = data[77];
                Column79 = data[78];
                Column80 = data[79];
                Column81 = data[80];
                Column82 = data[81];
                Column83 = data[82];
                Column84 = data[83];
                Column85 = data[84];
                Column86 = data[85];
                Column87 = data[86];
                Column88 = data[87];
                Column89 = data[88];
                Column90 = data[89];
                Column91 = data[90];
                Column92 = data[91];
                Column93 = data[92];
                Column94 = data[93];
                Column95 = data[94];
                Column96 = data[95];
                Column97 = data[96];
                Column98 = data[97];
                Column99 = data[98];
                // Column100 is set from data[99], the hundredth entry, only when the list is at
                // least that long.
                Column100 = data[99];
            }
            catch { }
        }

        /// <summary>
        /// Adds the number in data2 to the running total in data1 and returns the sum as a
        /// whole-number string, or an empty string when the sum is zero or negative. Both texts are
        /// read with en-US rules, so the period is the decimal point. Example: with data1 "10" and
        /// data2 "1,234.6", the comma is removed, "1234.6" fails as an integer and parses as a
        /// double, the sum is 1244.6, and the result is "1245".
        /// </summary>
        public string HitungData(string data1, string data2)
        {
            // hasil accumulates the parsed parts; starting at 0 makes an empty or unparsable input
            // count as zero.
            double hasil = 0;
            // gagal records that data2 was not a plain integer, and only then is the decimal parse
            // below tried.
            bool gagal = false;
            // Commas in data2 are taken as thousands separators and removed, so "1,500" becomes
            // "1500" and parses as an integer. data2 is dereferenced here, outside any try, so a
            // null data2 throws NullReferenceException to the caller. data1 keeps its commas.
            data2    = data2.Replace(",", "");
            // en-US fixes the period as the decimal separator whatever the machine culture is, so
            // "2.5" means two and a half on every system.
            var bahasa = new System.Globalization.CultureInfo("en-US");
            // data1 is parsed as an integer only. Text, a decimal such as "2.5", or a value with
            // commas throws and is ignored, so it adds nothing. A null data1 also throws inside
            // the try and counts as zero.
            try { if (!data1.Equals("")) hasil = hasil + Convert.ToInt32(data1, bahasa); } catch { }
            // An empty data2 skips parsing and leaves gagal false. Any other text that is not an
            // integer, including one too large for Int32, throws and sets gagal.
            try { if (!data2.Equals("")) hasil = hasil + Convert.ToInt32(data2, bahasa); } catch { gagal=true; }
            // Second attempt at data2, this time as a double, which accepts decimals such as "2.5"
            // and exponents. Text that is no number at all still adds nothing. Example: data1
            // "Total" and data2 "abc" give hasil 0, so a text column comes back as an empty
            // string.
            if (gagal) { try { if (!data2.Equals("")) hasil = hasil + Convert.ToDouble(data2, bahasa); } catch { } }

            // Convert.ToInt32 on a double rounds to the nearest integer and picks the even
            // neighbour on a tie, so 12.5 gives "12" and 13.5 gives "14". The rounded result
            // becomes data1 on the next call, so fractions never carry over: adding "0.4" to ""
            // three times gives "0" each time. A sum of zero or below returns "". A sum beyond
            // Int32 range, reachable through the double path, makes this conversion throw
            // OverflowException, which is not caught here.
            if (hasil > 0) return Convert.ToInt32(hasil, bahasa) + ""; else return "";
        }

        /// <summary>
        /// Folds one more row into this one: for each index, the cell becomes HitungData(current
        /// cell, data[index]). Calling it once per source row on a fresh instance therefore leaves
        /// each column holding the rounded positive sum of that column, and text columns empty.
        /// Example: Column2 "10" and data[1] "5" give Column2 "15".
        /// </summary>
        public void fromArrayAdd(string[] data)
        {
            // Unlike fromArray, there is no try here. With fewer than one hundred elements, the
            // cells before the missing index are already updated when IndexOutOfRangeException
            // escapes, so the row is left partly summed. A null element throws from HitungData in
            // the same way.
            Column1 = HitungData(Column1, data[0]);
            Column2 = HitungData(Column2, data[1]);
            Column3 = HitungData(Column3, data[2]);
            Column4 = HitungData(Column4, data[3]);
            Column5 = HitungData(Column5, data[4]);
            Column6 = HitungData(Column6, data[5]);
            Column7 = HitungData(Column7, data[6]);
            Column8 = HitungData(Column8, data[7]);
            Column9 = HitungData(Column9, data[8]);
            Column10 = HitungData(Column10, data[9]);
            Column11 = HitungData(Column11, data[10]);
            Column12 = HitungData(Column12, data[11]);
            Column13 = HitungData(Column13, data[12]);
            Column14 = HitungData(Column14, data[13]);
            Column15 = HitungData(Column15, data[14]);
            Column16 = HitungData(Column16, data[15]);
            Column17 = HitungData(Column17, data[16]);
            Column18 = HitungData(Column18, data[17]);
            Column19 = HitungData(Column19, data[18]);
            Column20 = HitungData(Column20, data[19]);
            Column21 = HitungData(Column21, data[20]);
            Column22 = HitungData(Column22, data[21]);
            Column23 = HitungData(Column23, data[22]);
            Column24 = HitungData(Column24, data[23]);
            Column25 = HitungData(Column25, data[24]);
            Column26 = HitungData(Column26, data[25]);
            Column27 = HitungData(Column27, data[26]);
            Column28 = HitungData(Column28, data[27]);
            Column29 = HitungData(Column29, data[28]);
            Column30 = HitungData(Column30, data[29]);
            Column31 = HitungData(Column31, data[30]);
            Column32 = HitungData(Column32, data[31]);
            Column33 = HitungData(Column33, data[32]);
            Column34 = HitungData(Column34, data[33]);
            Column35 = HitungData(Column35, data[34]);
            Column36 = HitungData(Column36, data[35]);
            Column37 = HitungData(Column37, data[36]);
            Column38 = HitungData(Column38, data[37]);
            Column39 = HitungData(Column39, data[38]);
            Column40 = HitungData(Column40, data[39]);
            Column41 = HitungData(Column41, data[40]);
            Column42 = HitungData(Column42, data[41]);
            Column43 = HitungData(Column43, data[42]);
            Column44 = HitungData(Column44, data[43]);
            Column45 = HitungData(Column45, data[44]);
            Column46 = HitungData(Column46, data[45]);
            Column47 = HitungData(Column47, data[46]);
            Column48 = HitungData(Column48, data[47]);
            Column49 = HitungData(Column49, data[48]);
            Column50 = HitungData(Column50, data[49]);
            Column51 = HitungData(Column51, data[50]);
            Column52 = HitungData(Column52, data[51]);
            Column53 = HitungData(Column53, data[52]);
            Column54 = HitungData(Column54, data[53]);
            Column55 = HitungData(Column55, data[54]);
            Column56 = HitungData(Column56, data[55]);
            Column57 = HitungData(Column57, data[56]);
            Column58 = HitungData(Column58, data[57]);
            Column59 = HitungData(Column59, data[58]);
            Column60 = HitungData(Column60, data[59]);
            Column61 = HitungData(Column61, data[60]);
            Column62 = HitungData(Column62, data[61]);
            Column63 = HitungData(Column63, data[62]);
            Column64 = HitungData(Column64, data[63]);
            Column65 = HitungData(Column65, data[64]);
            Column66 = HitungData(Column66, data[65]);
            Column67 = HitungData(Column67, data[66]);
            Column68 = HitungData(Column68, data[67]);
            Column69 = HitungData(Column69, data[68]);
            Column70 = HitungData(Column70, data[69]);
            Column71 = HitungData(Column71, data[70]);
            Column72 = HitungData(Column72, data[71]);
            Column73 = HitungData(Column73, data[72]);
            Column74 = HitungData(Column74, data[73]);
            Column75 = HitungData(Column75, data[74]);
            Column76 = HitungData(Column76, data[75]);
            Column77 = HitungData(Column77, data[76]);
            Column78 = HitungData(Column78, data[77]);
            Column79 = HitungData(Column79, data[78]);
            Column80 = HitungData(Column80, data[79]);
            Column81 = HitungData(Column81, data[80]);
            Column82 = HitungData(Column82, data[81]);
            Column83 = HitungData(Column83, data[82]);
            Column84 = HitungData(Column84, data[83]);
            Column85 = HitungData(Column85, data[84]);
            Column86 = HitungData(Column86, data[85]);
            Column87 = HitungData(Column87, data[86]);
            Column88 = HitungData(Column88, data[87]);
            Column89 = HitungData(Column89, data[88]);
            Column90 = HitungData(Column90, data[89]);
            Column91 = HitungData(Column91, data[90]);
            Column92 = HitungData(Column92, data[91]);
            Column93 = HitungData(Column93, data[92]);
            Column94 = HitungData(Column94, data[93]);
            Column95 = HitungData(Column95, data[94]);
            Column96 = HitungData(Column96, data[95]);
            Column97 = HitungData(Column97, data[96]);
            Column98 = HitungData(Column98, data[97]);
            Column99 = HitungData(Column99, data[98]);
            // The last cell is summed only when all 99 cells before it were processed without an
            // exception.
            Column100 = HitungData(Column100, data[99]);
        }

        /// <summary>
        /// Returns the value, not the name, of the cell whose property name equals bindingName. The
        /// comparison is exact and case-sensitive, so "column5" does not match Column5. Any name
        /// that matches none of Column2 to Column100, including "Column1", an empty string or an
        /// unknown name, falls through to the final else and returns Column1. A null bindingName
        /// throws NullReferenceException.
        /// </summary>
        internal object getColumnName(string bindingName)
        {
            // Names are tested one by one from Column2 upward and the first match returns, so
            // looking up Column100 takes 99 comparisons. A new column needs its own branch here as
            // well; without one, a lookup of it returns Column1 without any error.
            if (bindingName.Equals("Column2")) return Column2;
            else if (bindingName.Equals("Column3")) return Column3;
            else if (bindingName.Equals("Column4")) return Column4;
            else if (bindingName.Equals("Column5")) return Column5;
            else if (bindingName.Equals("Column6")) return Column6;
            else if (bindingName.Equals("Column7")) return Column7;
            else if (bindingName.Equals("Column8")) return Column8;
            else if (bindingName.Equals("Column9")) return Column9;
            else if (bindingName.Equals("Column10")) return Column10;
            else if (bindingName.Equals("Column11")) return Column11;
            else if (bindingName.Equals("Column12")) return Column12;
            else if (bindingName.Equals("Column13")) return Column13;
            else if (bindingName.Equals("Column14")) return Column14;
            else if (bindingName.Equals("Column15")) return Column15;
            else if (bindingName.Equals("Column16")) return Column16;
            else if (bindingName.Equals("Column17")) return Column17;
            else if (bindingName.Equals("Column18")) return Column18;
            else if (bindingName.Equals("Column19")) return Column19;
            else if (bindingName.Equals("Column20")) return Column20;
            else if (bindingName.Equals("Column21")) return Column21;
            else if (bindingName.Equals("Column22")) return Column22;
            else if (bindingName.Equals("Column23")) return Column23;
            else if (bindingName.Equals("Column24")) return Column24;
            else if (bindingName.Equals("Column25")) return Column25;
            else if (bindingName.Equals("Column26")) return Column26;
            else if (bindingName.Equals("Column27")) return Column27;
            else if (bindingName.Equals("Column28")) return Column28;
            else if (bindingName.Equals("Column29")) return Column29;
            else if (bindingName.Equals("Column30")) return Column30;
            else if (bindingName.Equals("Column31")) return Column31;
            else if (bindingName.Equals("Column32")) return Column32;
            else if (bindingName.Equals("Column33")) return Column33;
            else if (bindingName.Equals("Column34")) return Column34;
            else if (bindingName.Equals("Column35")) return Column35;
            else if (bindingName.Equals("Column36")) return Column36;
            else if (bindingName.Equals("Column37")) return Column37;
            else if (bindingName.Equals("Column38")) return Column38;
            else if (bindingName.Equals("Column39")) return Column39;
            else if (bindingName.Equals("Column40")) return Column40;
            else if (bindingName.Equals("Column41")) return Column41;
            else if (bindingName.Equals("Column42")) return Column42;
            else if (bindingName.Equals("Column43")) return Column43;
            else if (bindingName.Equals("Column44")) return Column44;
            else if (bindingName.Equals("Column45")) return Column45;
            else if (bindingName.Equals("Column46")) return Column46;
            else if (bindingName.Equals("Column47")) return Column47;
            else if (bindingName.Equals("Column48")) return Column48;
            else if (bindingName.Equals("Column49")) return Column49;
            else if (bindingName.Equals("Column50")) return Column50;
            else if (bindingName.Equals("Column51")) return Column51;
            else if (bindingName.Equals("Column52")) return Column52;
            else if (bindingName.Equals("Column53")) return Column53;
            else if (bindingName.Equals("Column54")) return Column54;
            else if (bindingName.Equals("Column55")) return Column55;
            else if (bindingName.Equals("Column56")) return Column56;
            else if (bindingName.Equals("Column57")) return Column57;
            else if (bindingName.Equals("Column58")) return Column58;
            else if (bindingName.Equals("Column59")) return Column59;
            else if (bindingName.Equals("Column60")) return Column60;
            else if (bindingName.Equals("Column61")) return Column61;
            else if (bindingName.Equals("Column62")) return Column62;
            else if (bindingName.Equals("Column63")) return Column63;
            else if (bindingName.Equals("Column64")) return Column64;
            else if (bindingName.Equals("Column65")) return Column65;
            else if (bindingName.Equals("Column66")) return Column66;
            else if (bindingName.Equals("Column67")) return Column67;
            else if (bindingName.Equals("Column68")) return Column68;
            else if (bindingName.Equals("Column69")) return Column69;
            else if (bindingName.Equals("Column70")) return Column70;
            else if (bindingName.Equals("Column71")) return Column71;
            else if (bindingName.Equals("Column72")) return Column72;
            else if (bindingName.Equals("Column73")) return Column73;
            else if (bindingName.Equals("Column74")) return Column74;
            else if (bindingName.Equals("Column75")) return Column75;
            else if (bindingName.Equals("Column76")) return Column76;
            else if (bindingName.Equals("Column77")) return Column77;
            else if (bindingName.Equals("Column78")) return Column78;
            else if (bindingName.Equals("Column79")) return Column79;
            else if (bindingName.Equals("Column80")) return Column80;
            else if (bindingName.Equals("Column81")) return Column81;
            else if (bindingName.Equals("Column82")) return Column82;
            else if (bindingName.Equals("Column83")) return Column83;
            else if (bindingName.Equals("Column84")) return Column84;
            else if (bindingName.Equals("Column85")) return Column85;
            else if (bindingName.Equals("Column86")) return Column86;
            else if (bindingName.Equals("Column87")) return Column87;
            else if (bindingName.Equals("Column88")) return Column88;
            else if (bindingName.Equals("Column89")) return Column89;
            else if (bindingName.Equals("Column90")) return Column90;
            else if (bindingName.Equals("Column91")) return Column91;
            else if (bindingName.Equals("Column92")) return Column92;
            else if (bindingName.Equals("Column93")) return Column93;
            else if (bindingName.Equals("Column94")) return Column94;
            else if (bindingName.Equals("Column95")) return Column95;
            else if (bindingName.Equals("Column96")) return Column96;
            else if (bindingName.Equals("Column97")) return Column97;
            else if (bindingName.Equals("Column98")) return Column98;
            else if (bindingName.Equals("Column99")) return Column99;
            else if (bindingName.Equals("Column100")) return Column100;
            else return Column1;
        }

        /// <summary>
        /// Reports whether any cell contains data as a substring, ignoring letter case. The first
        /// matching cell ends the search, so later cells are not examined.
        /// </summary>
        public bool CekFilter(String data = "")
        {
            // An empty search term, which is also the default, returns false, so a row never
            // matches an empty filter even though every string contains the empty string. A null
            // term throws NullReferenceException here.
            if (data.Equals("")) return false;
            // Both sides are lower-cased with the current culture before Contains, so "ab" matches
            // a cell holding "XAbY" because "xaby" contains "ab". ToLower is called on each cell
            // it reaches, so those cells must be non-null; cells hold "" by default, but fromArray
            // and fromList store null elements as they are.
            if (Column1.ToLower().Contains(data.ToLower()) ||
                Column2.ToLower().Contains(data.ToLower()) ||
                Column3.ToLower().Contains(data.ToLower()) ||
                Column4.ToLower().Contains(data.ToLower()) ||
                Column5.ToLower().Contains(data.ToLower()) ||
                Column6.ToLower().Contains(data.ToLower()) ||
                Column7.ToLower().Contains(data.ToLower()) ||
                Column8.ToLower().Contains(data.ToLower()) ||
                Column9.ToLower().Contains(data.ToLower()) ||
                Column10.ToLower().Contains(data.ToLower()) ||
                Column11.ToLower().Contains(data.ToLower()) ||
                Column12.ToLower().Contains(data.ToLower()) ||
                Column13.ToLower().Contains(data.ToLower()) ||
                Column14.ToLower().Contains(data.ToLower()) ||
                Column15.ToLower().Contains(data.ToLower()) ||
                Column16.ToLower().Contains(data.ToLower()) ||
                Column17.ToLower().Contains(data.ToLower()) ||
                Column18.ToLower().Contains(data.ToLower()) ||
                Column19.ToLower().Contains(data.ToLower()) ||
                Column20.ToLower().Contains(data.ToLower()) ||
                Column21.ToLower().Contains(data.ToLower()) ||
                Column22.ToLower().Contains(data.ToLower()) ||
                Column23.ToLower().Contains(data.ToLower()) ||
                Column24.ToLower().Contains(data.ToLower()) ||
                Column25.ToLower().Contains(data.ToLower()) ||
                Column26.ToLower().Contains(data.ToLower()) ||
                Column27.ToLower().Contains(data.ToLower()) ||
                Column28.ToLower().Contains(data.ToLower()) ||
                Column29.ToLower().Contains(data.ToLower()) ||
                Column30.ToLower().Contains(data.ToLower()) ||
                Column31.ToLower().Contains(data.ToLower()) ||
                Column32.ToLower().Contains(data.ToLower()) ||
                Column33.ToLower().Contains(data.ToLower()) ||
                Column34.ToLower().Contains(data.ToLower()) ||
                Column35.ToLower().Contains(data.ToLower()) ||
                Column36.ToLower().Contains(data.ToLower()) ||
                Column37.ToLower().Contains(data.ToLower()) ||
                Column38.ToLower().Contains(data.ToLower()) ||
                Column39.ToLower().Contains(data.ToLower()) ||
                Column40.ToLower().Contains(data.ToLower()) ||
                Column41.ToLower().Contains(data.ToLower()) ||
                Column42.ToLower().Contains(data.ToLower()) ||
                Column43.ToLower().Contains(data.ToLower()) ||
                Column44.ToLower().Contains(data.ToLower()) ||
                Column45.ToLower().Contains(data.ToLower()) ||
                Column46.ToLower().Contains(data.ToLower()) ||
                Column47.ToLower().Contains(data.ToLower()) ||
                Column48.ToLower().Contains(data.ToLower()) ||
                Column49.ToLower().Contains(data.ToLower()) ||
                Column50.ToLower().Contains(data.ToLower()) ||
                Column51.ToLower().Contains(data.ToLower()) ||
                Column52.ToLower().Contains(data.ToLower()) ||
                Column53.ToLower().Contains(data.ToLower()) ||
                Column54.ToLower().Contains(data.ToLower()) ||
                Column55.ToLower().Contains(data.ToLower()) ||
                Column56.ToLower().Contains(data.ToLower()) ||
                Column57.ToLower().Contains(data.ToLower()) ||
                Column58.ToLower().Contains(data.ToLower()) ||
                Column59.ToLower().Contains(data.ToLower()) ||
                Column60.ToLower().Contains(data.ToLower()) ||
                Column61.ToLower().Contains(data.ToLower()) ||
                Column62.ToLower().Contains(data.ToLower()) ||
                Column63.ToLower().Contains(data.ToLower()) ||
                Column64.ToLower().Contains(data.ToLower()) ||
                Column65.ToLower().Contains(data.ToLower()) ||
                Column66.ToLower().Contains(data.ToLower()) ||
                Column67.ToLower().Contains(data.ToLower()) ||
                Column68.ToLower().Contains(data.ToLower()) ||
                Column69.ToLower().Contains(data.ToLower()) ||
                Column70.ToLower().Contains(data.ToLower()) ||
                Column71.ToLower().Contains(data.ToLower()) ||
                Column72.ToLower().Contains(data.ToLower()) ||
                Column73.ToLower().Contains(data.ToLower()) ||
                Column74.ToLower().Contains(data.ToLower()) ||
                Column75.ToLower().Contains(data.ToLower()) ||
                Column76.ToLower().Contains(data.ToLower()) ||
                Column77.ToLower().Contains(data.ToLower()) ||
                Column78.ToLower().Contains(data.ToLower()) ||
                Column79.ToLower().Contains(data.ToLower()) ||
                Column80.ToLower().Contains(data.ToLower()) ||
                Column81.ToLower().Contains(data.ToLower()) ||
                Column82.ToLower().Contains(data.ToLower()) ||
                Column83.ToLower().Contains(data.ToLower()) ||
                Column84.ToLower().Contains(data.ToLower()) ||
                Column85.ToLower().Contains(data.ToLower()) ||
                Column86.ToLower().Contains(data.ToLower()) ||
                Column87.ToLower().Contains(data.ToLower()) ||
                Column88.ToLower().Contains(data.ToLower()) ||
                Column89.ToLower().Contains(data.ToLower()) ||
                Column90.ToLower().Contains(data.ToLower()) ||
                Column91.ToLower().Contains(data.ToLower()) ||
                Column92.ToLower().Contains(data.ToLower()) ||
                Column93.ToLower().Contains(data.ToLower()) ||
                Column94.ToLower().Contains(data.ToLower()) ||
                Column95.ToLower().Contains(data.ToLower()) ||
                Column96.ToLower().Contains(data.ToLower()) ||
                Column97.ToLower().Contains(data.ToLower()) ||
                Column98.ToLower().Contains(data.ToLower()) ||
                Column99.ToLower().Contains(data.ToLower()) ||
                Column100.ToLower().Contains(data.ToLower())) return true;
            // Reached only when none of the one hundred cells contains the term.
            return false;
        }
    }
}
