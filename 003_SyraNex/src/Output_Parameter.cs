/*
 * Loads the parameter list that decides which Revit classes and parameters are exported, and
 * provides the static helpers the export uses with it. DownLoadParameterList fetches the online
 * list as lines. ReadParameterList compares the dates on the first lines of the online data, the
 * working file and the installed .dat copy, parses the newest usable source into _ParameterList
 * with EvaluteParameterList, and keeps the working file current. ContainsClass, GetParameters and
 * Getparameter query that list through Output.Object. FileOut and MargeFile spill per-class
 * results to temporary JSON files listed in OutputFiles and join them into one Root.
 */
using Autodesk.Revit.DB;
using SyraNex.WebFileUpdater;
using Belnedex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using static SyraNex.BLoopHelper;

namespace SyraNex
{
    public partial class Output
    {
        #region ParameterList保持と取得関係
        /// <summary>オンラインParametListを取り出して配列にする</summary>
        /// <returns>配列(Null=不正)</returns>
        public string[] DownLoadParameterList(IntPtr mainWindowHandle)
        {
            // A missing WebConfig gives a null url, which is handled like an empty address.
            string url = Application.WebConfig?.ParameterListFile;

            if (ElreTor.CustumAuthority.Authority.Contains("sbs-transform"))
            {
                url = Application.WebConfig?.ParameterListFile;
            }
            if (url == null || url.Length == 0)
            {
                MessageBox.Show(mainWindowHandle, "オンラインパラメータリストを開くことができません。\nアドレスが設定されていません。\nローカル設定で出力します。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }
            string dataLine = "";
            try
            {
                // A download failure and an empty response lead to the same warning and a null
                // result, which ReadParameterList treats as having no online data.
                dataLine = FileUpdaterBase.DownloadText(url);
            }
            catch (Exception)
            {
                MessageBox.Show(mainWindowHandle, "オンラインパラメータリストを開くことができません。\nアドレスをご確認ください。\n" + url + "\nローカル設定で出力します。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }
            if (string.IsNullOrEmpty(dataLine))
            {
                MessageBox.Show(mainWindowHandle, "オンラインパラメータリストを開くことができません。\nアドレスをご確認ください。\n" + url + "\nローカル設定で出力します。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }
            // Carriage returns are removed before splitting on line feeds, so CRLF and LF text
            // give the same lines. A trailing newline leaves a final empty line, which
            // EvaluteParameterList skips.
            return dataLine.Replace("\r", "").Split('\n');
        }

        /// <summary>ParameterListを評価して辞書を作る</summary>
        /// <param name="dataLines">ParameterList１行１行の配列</param>
        /// <returns>評価したParameterListの行数(0=不正なし)</returns>
        public int EvaluteParameterList(string[] dataLines)
        {
            // Returns 0 when every line was accepted, otherwise the 1-based number of the line
            // where the first exception occurred. Rows parsed before that line stay in
            // _ParameterList.
            int ret = 0;
            List<string[]> xClass = null;
            // i holds the 1-based number of the line at index j and moves in step with j,
            // including the two extra lines skipped for the header.
            int i = 1;
            try
            {
                for (int j = 0; j < dataLines.Length; j++)
                {
                    if (j == 0 && DateTime.TryParse(dataLines[j].Split(',')[0], out DateTime verDate))
                    {
                        j++; i++;          //フォーマットバージョン読み飛ばし
                        ParameterListVersion = dataLines[j];
                        j++; i++;          //パラメータファイルの日付読み飛ばし
                    }

                    string dataLine = dataLines[j];
                    if (!string.IsNullOrEmpty(dataLine))
                    {
                        string[] datas = dataLine.Split(Output.ParameterListDelimiter);
                        do
                        {
                            // The single-pass do-while lets break skip a row: an empty first
                            // column, or a first column starting with '#', ignores the row.
                            if (datas[Output.ParameterName] == "") { break; }   //Excelで最後に空行が出来てカンマだけ残ることがある。
                            char head = datas[Output.ParameterName][0];
                            if (head == '#') { break; }   //コメント {#から始まる行は無視}

                            if (head == '*')
                            {
                                xClass = new List<string[]>();                                             //クラス群開始
                                // A '*' line starts a class named by the rest of the first column,
                                // so '*Wall' gives Wall. A name already present makes
                                // Dictionary.Add throw, and the error is reported with this line's
                                // number.
                                _ParameterList.Add(datas[Output.ParameterName].Substring(1), xClass);	//デフォルト以外のクラスの場合は構造を作る
                            }
                            else
                            {
                                if (null != xClass)
                                {
                                    // Data rows need three to five columns, matching the indexes
                                    // up to ParameterOutputLevel. For example, 'Height,h,,' splits
                                    // into four columns and is accepted.
                                    if (datas.Length < 3 || 5 < datas.Length)
                                    {
                                        throw new Exception("カラム数エラー");              //カラム数エラー
                                    }
                                    else
                                    {
                                        xClass.Add(datas);                                              //クラス群にパラメータを保持
                                    }
                                }
                                else
                                {
                                    // A data row before any '*' line is an error, because there is
                                    // no class to attach it to.
                                    throw new Exception("クラス名なしエラー");                //クラス名なし
                                }
                            }
                        } while (false);
                    }
                    i++;
                }
            }
            catch
            {
                // Any exception, including an index past the end when the header lines are
                // missing, becomes the current line number.
                ret = i;
            }
            return ret;
        }

        /// <summary>Parameter設定ファイルを読み込む</summary>
        /// <param name="mainWindowHandle">ダイアログオーナーのメインウィンドウ</param>
        /// <param name="onlineData">ネットからダウンロードしてきたデータ</param>
        /// <returns>読込正常</returns>
        public bool ReadParameterList(IntPtr mainWindowHandle, string[] onlineData)
        {
            // Returns true when a parameter list was parsed without error; message boxes explain
            // each false result.
            bool ret = true;
            //設定ファイルを開く
            string fileName = System.IO.Path.Combine(SystemData.ExecutePath, SystemData.SystemParam("ParameterListFile"));
            // The installed copy has the working file's name and folder but the .dat extension.
            string ORG_fileName = System.IO.Path.Combine(SystemData.ExecutePath, System.IO.Path.GetFileNameWithoutExtension(fileName) + ".dat");

            // A missing working file is restored from the installed copy. With neither file
            // present and no online data, nothing can be loaded.
            if (!System.IO.File.Exists(fileName))
            {
                //ファイルがなかったら
                if (System.IO.File.Exists(ORG_fileName))
                {
                    //オリジナルファイルからコピー
                    System.IO.File.Copy(ORG_fileName, fileName, true);
                }
                else
                {
                    //インストール直後過信は修復されるのでココは無い筈だったが・.
                    if (null == onlineData)
                    {
                        //ファイルが無かったり、アクセスできなかった場合
                        //WPFも生成前だし、多国語対応でもlogs出力でも対応しない事に。
                        MessageBox.Show(mainWindowHandle, "パラメータ設定ファイル\n" + fileName
                                + "\nが存在せず、インストールデータも存在しません。\n出力ができません。",
                                SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                }
            }

            if (ret)
            {
                StreamReader sr;
                string dataLine = "";
                // Only the first line of each local file is read here, because it carries the date
                // used for the comparison.
                if (File.Exists(fileName))
                {
                    sr = new StreamReader(fileName, System.Text.Encoding.UTF8);
                    dataLine = sr.ReadLine();
                    sr.Close();
                }
                string ORG_dataLine = "";
                if (File.Exists(ORG_fileName))
                {
                    //パラメータファイルとオリジナルファイルの先頭が空行なら比較対象にしない
                    // 1行目は日付
                    sr = new StreamReader(ORG_fileName, System.Text.Encoding.UTF8);
                    ORG_dataLine = sr.ReadLine();
                    sr.Close();
                }
                // TryParse overwrites these defaults; only dates that parse are entered in verDic.
                DateTime fileDate = new DateTime(1900, 1, 1, 0, 0, 0);
                DateTime originaFiledDate = new DateTime(1900, 1, 1, 0, 0, 0);
                DateTime onlineDate = new DateTime(1900, 1, 1, 0, 0, 0);

                // Sources are grouped by date under the tags online, now (working file) and
                // original (installed copy). Sources with equal dates share one entry, for example
                // online and now together when the working file already holds the current online
                // list.
                Dictionary<DateTime, List<string>> verDic = new Dictionary<DateTime, List<string>>();
                if (null != onlineData && DateTime.TryParse(onlineData[0].Split(',')[0], out onlineDate))
                {
                    if (!verDic.ContainsKey(onlineDate)) verDic.Add(onlineDate, new List<string>());
                    verDic[onlineDate].Add("online");

                    
                }
                if (DateTime.TryParse(dataLine.Split(',')[0], out fileDate))
                {
                    if (!verDic.ContainsKey(fileDate)) verDic.Add(fileDate, new List<string>());
                    verDic[fileDate].Add("now");
                }
                if (DateTime.TryParse(ORG_dataLine.Split(',')[0], out originaFiledDate))
                {
                    if (!verDic.ContainsKey(originaFiledDate)) verDic.Add(originaFiledDate, new List<string>());
                    verDic[originaFiledDate].Add("original");
                }
                List<string> useFile = new List<string>();
                ret = false;
                // The newest date wins. With an empty verDic, useFile stays empty and the working
                // file is read.
                if (0 < verDic.Count)
                {
                    // 最新日付のリストを呼び出す。
                    useFile = verDic.OrderByDescending(x => x.Key).ToList()[0].Value;

                    if (useFile.Contains("online"))
                    {
                        // The working file is overwritten only when the online list is newer than
                        // it and the online data parses without error.
                        int rtn = EvaluteParameterList(onlineData);
                        // rtn is the 1-based line of the first error in the online data.
                        if (0 < rtn)
                        {
                            _ParameterList.Clear();
                            MessageBox.Show(mainWindowHandle, "オンラインパラメータリストの" + rtn.ToString("D") + "行目読み込み中にエラーが発生しました。\nローカル設定で出力します。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            // When the online date equals the working file's date, the file is
                            // left as is. Otherwise the online lines replace it, so the next run
                            // can use them without a download.
                            if (!useFile.Contains("now"))
                            {
                                // Onlineが最新で設定ファイルと一致しない場合は入れ替える
                                StreamWriter sw = new StreamWriter(fileName, false, System.Text.Encoding.UTF8);
                                foreach (string outLine in onlineData)
                                {
                                    sw.WriteLine(outLine);
                                }
                                sw.Close();
                            }
                            ret = true;
                        }
                    }
                }
                // オンラインデータを使わなかった時はローカルのファイルを使う。
                if (!ret)
                {
                    // Reached when online data was absent, older or invalid. The installed copy
                    // replaces the working file only when the copy's date is the newest and the
                    // working file's date is not among the newest.
                    if (useFile.Contains("original") && !useFile.Contains("now"))
                    {
                        // オリジナルファイルに比べ設定ファイルが古い場合は上書きする。
                        File.Copy(ORG_fileName, fileName, true);
                    }

                    //ローカル（パラメータファイル）設定ファイル取得
                    ret = true;
                    List<string> dataLines = new List<string>();
                    try
                    {
                        // If online evaluation failed, _ParameterList was cleared before the
                        // local file is read.
                        sr = new StreamReader(fileName, System.Text.Encoding.UTF8);
                        // The whole working file is read line by line; a read failure makes the
                        // method return false.
                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();
                            dataLines.Add(line);
                        }
                        sr.Close();
                    }
                    catch
                    {
                        MessageBox.Show(mainWindowHandle, "パラメータ設定ファイル\n" + fileName
                                + "\nの読込中にエラーが発生しました。\n出力ができません。",
                            SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                        ret = false;
                    }

                    if (ret)
                    {
                        // An error here is final, because no other source is left to try.
                        int rtn = EvaluteParameterList(dataLines.ToArray());
                        if (0 < rtn)
                        {
                            MessageBox.Show(mainWindowHandle, "パラメータ設定ファイル\n" + fileName
                                    + "\nの" + rtn.ToString("D") + "行目読み込み中にエラーが発生しました。\n出力ができません。",
                                SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                            ret = false;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>指定したクラスのパラメータがあるか</summary>
        /// <param name="className">確認クラス名</param>
        /// <returns>不正なし</returns>
        public static bool ContainsClass(string className)
        {
            // Reads the list of the current Output.Object, so ReadParameterList must have run on
            // that instance and the instance must not be disposed.
            return Output.Object._ParameterList.ContainsKey(className);
        }


        /// <summary>指定したクラスのパラメータリストを取る</summary>
        /// <param name="elementBase">指定クラス</param>
        /// <returns>パラメータリスト不正なければ空のリスト</returns>
        public static List<string[]> GetParameters(ElementBase elementBase)
        {
            // The class name comes from the base type of the runtime type, so an instance of a
            // class derived from X looks up the rows listed under '*X'.
            string className = elementBase.GetType().BaseType.Name;
            List<string[]> pList = null;
            //parameterListの中から指定のクラスのパラメータを取り出す。
            if (Output.Object._ParameterList.ContainsKey(className)) { pList = Output.Object._ParameterList[className]; } else { pList = new List<string[]>(); }
            return pList;
        }

        /// <summary>パラメータ設定ファイルを読んでクラスのパラメータを取る</summary>
        /// <param name="element">指定クラス</param>
        /// <param name="parameterData">パラメータ設定ファイルの一行</param>
        /// <returns>パラメータ</returns>
        public static Parameter Getparameter(Element element, string[] parameterData)
        {
            Parameter p = null;
            bool parameterUse = true;
            int value = 0;
            // Column 4, when present and numeric, is the output level; anything else counts as 0.
            if (4 < parameterData.Length && !int.TryParse(parameterData[4], out value)) { value = 0; }
            //18SP1b以前はSpace機能なしクラスに「指定されたパラメータはありません。」が出るため値が無いパラメータはReveritのEditorでのみ表示する。
            if (value != 0 && "Spaces_NoParameter" == vwmSelectSpatial.Object.GetSelectedAreaScheme())
            {
                // With a nonzero level and the area scheme selection Spaces_NoParameter, no lookup
                // is done and null is returned.
                parameterUse = false;
            }
            if (parameterUse)
            {
                string keyGUID = "";
                BuiltInParameter keyint = BuiltInParameter.INVALID;
                // Rows with four or five columns are looked up only by the GUID in column 3, and
                // an empty GUID column falls through to the name lookup. For example, 'Height,h,,'
                // has an empty GUID and ends in LookupParameter with Height.
                if (3 < parameterData.Length)
                {
                    keyGUID = parameterData[3];
                    if (!string.IsNullOrEmpty(keyGUID))
                    {
                        // new Guid throws on text that is not a GUID. A GUID the element lacks
                        // yields null with no name fallback.
                        p = element.get_Parameter(new Guid(keyGUID));
                    }
                }
                else
                {
                    // Three-column rows use column 2 as a BuiltInParameter number. Text that does
                    // not parse, or that maps to INVALID, leaves keyint at INVALID and so leads to
                    // the name lookup.
                    string strKeyID = parameterData[2];
                    int intKeyID = 0;

                    if (int.TryParse(strKeyID, out intKeyID))
                    {
                        keyint = (BuiltInParameter)intKeyID;
                        if (keyint != BuiltInParameter.INVALID) { p = element.get_Parameter(keyint); }
                    }
                }

                if (string.IsNullOrEmpty(keyGUID) && keyint == BuiltInParameter.INVALID)
                {
                    // Name lookup by column 0 is the fallback for both row shapes.
                    p = element.LookupParameter(parameterData[0]);
                }
            }
            return p;
        }

        /// <summary>行ずつ保存データをファイルに保存する</summary>
        /// <param name="dataRoot">保存データ</param>
        /// <param name="subName">出力後に調整が必要な保存データ名（nullでそのまま）</param>
        /// <param name="idDecriment"></param>
        /// <returns>処理結果</returns>
        public static bool FileOut(Root dataRoot, string subName, bool idDecriment = false)
        {
            // Each call writes one temporary file and records it with subName. MargeFile later
            // uses subName to choose which lists of that file are merged, so a subName it does not
            // know contributes nothing. OutputFiles must already exist, as Execute creates it.
            JavaScriptSerializer jss = new JavaScriptSerializer();
            jss.MaxJsonLength = int.MaxValue;
            string jsonOut = jss.Serialize(dataRoot);
            string tmp = System.IO.Path.GetTempFileName();
            OutputFiles.Add(new KeyValuePair<string, string>(tmp, subName));
            System.IO.File.WriteAllText(tmp, jsonOut);
            return true;
        }

        /// <summary>リストをクリア</summary>
        /// <typeparam name="T">ClassOutputLine</typeparam>
        /// <param name="list">クリアするリスト</param>
        public static void ClearList<T>(List<T> list) where T : class, IDisposable
        {
            // Entries must be non-null, because Dispose is called on each before its slot is
            // nulled and the list is emptied.
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Dispose();
                list[i] = null;
            }
            list.Clear();
        }


        /// <summary>ファイル分割した情報を一つに戻す</summary>
        /// <returns></returns>
        public static Root MargeFile()
        {
            // Files are merged in the order in which FileOut recorded them.
            Root outRoot = new Root();

            for (int i = 0; i < Output.OutputFiles.Count; i++)
            {
                JavaScriptSerializer jss = new JavaScriptSerializer();
                jss.MaxJsonLength = int.MaxValue;
                string jsonIn = System.IO.File.ReadAllText(OutputFiles[i].Key);
                Root outRootX = jss.Deserialize<Root>(jsonIn);
                // The section name chooses which lists are appended. Grid files also supply
                // project information and levels, and Document files supply document information,
                // materials and property sets.
                switch (OutputFiles[i].Value)
                {
                    case "Grid":
                        outRoot.ProjectInformations.AddRange(outRootX.ProjectInformations);
                        outRoot.Levels.AddRange(outRootX.Levels);
                        outRoot.Grids.AddRange(outRootX.Grids);
                        break;
                    case "Room":
                        outRoot.Rooms.AddRange(outRootX.Rooms);
                        break;
                    case "Area":
                        outRoot.Areas.AddRange(outRootX.Areas);
                        outRoot.AreaSchemes.AddRange(outRootX.AreaSchemes);
                        break;
                    case "Space":
                        outRoot.Spaces.AddRange(outRootX.Spaces);
                        break;
                    case "Zone":
                        outRoot.Zones.AddRange(outRootX.Zones);
                        break;
                    case "Wall":
                        outRoot.Walls.AddRange(outRootX.Walls);
                        outRoot.WallTypes.AddRange(outRootX.WallTypes);
                        break;
                    case "Floor":
                        outRoot.Floors.AddRange(outRootX.Floors);
                        outRoot.FloorTypes.AddRange(outRootX.FloorTypes);
                        break;
                    case "Ceiling":
                        outRoot.Ceilings.AddRange(outRootX.Ceilings);
                        outRoot.CeilingTypes.AddRange(outRootX.CeilingTypes);
                        break;
                    case "Roof":
                        outRoot.Roofs.AddRange(outRootX.Roofs);
                        outRoot.RoofTypes.AddRange(outRootX.RoofTypes);
                        break;
                    case "Opening":
                        outRoot.Openings.AddRange(outRootX.Openings);
                        break;
                    case "Column":
                        outRoot.Columns.AddRange(outRootX.Columns);
                        outRoot.ColumnTypes.AddRange(outRootX.ColumnTypes);
                        break;
                    case "Girder":
                        outRoot.Girders.AddRange(outRootX.Girders);
                        outRoot.GirderTypes.AddRange(outRootX.GirderTypes);
                        break;
                    case "Door":
                        outRoot.Doors.AddRange(outRootX.Doors);
                        outRoot.DoorTypes.AddRange(outRootX.DoorTypes);
                        break;
                    case "Window":
                        outRoot.Windows.AddRange(outRootX.Windows);
                        outRoot.WindowTypes.AddRange(outRootX.WindowTypes);
                        break;
                    case "Panel":
                        outRoot.Panels.AddRange(outRootX.Panels);
                        outRoot.PanelTypes.AddRange(outRootX.PanelTypes);
                        break;
                    case "Equipment":
                        outRoot.Equipments.AddRange(outRootX.Equipments);
                        outRoot.EquipmentTypes.AddRange(outRootX.EquipmentTypes);
                        break;
                    case "Lighting":
                        outRoot.Lightings.AddRange(outRootX.Lightings);
                        outRoot.LightingTypes.AddRange(outRootX.LightingTypes);
                        break;
                    case "Electric":
                        outRoot.Electrics.AddRange(outRootX.Electrics);
                        outRoot.ElectricTypes.AddRange(outRootX.ElectricTypes);
                        break;
                    case "Plumbing":
                        outRoot.Plumbings.AddRange(outRootX.Plumbings);
                        outRoot.PlumbingTypes.AddRange(outRootX.PlumbingTypes);
                        break;
                    case "Document":
                        outRoot.DocumentInformations.AddRange(outRootX.DocumentInformations);
                        outRoot.Materials.AddRange(outRootX.Materials);
                        outRoot.PropertySets.AddRange(outRootX.PropertySets);
                        break;
                    // Unknown or null section names add no lists.
                    default:
                        break;
                }
                // The last file also provides the single-valued fields, and its project
                // information is appended on top of whatever the section cases already added.
                if (i == Output.OutputFiles.Count - 1)
                {
                    outRoot.ParameterListVersion = outRootX.ParameterListVersion;
                    outRoot.ProjectInformations.AddRange(outRootX.ProjectInformations);
                    outRoot.ExportedModelType = outRootX.ExportedModelType;
                    // BuildingArea is copied only with the sbs-transform authority; otherwise the
                    // merged root keeps its default value.
                    if (ElreTor.CustumAuthority.Authority.Contains("sbs-transform"))
                    {
                        outRoot.BuildingArea = outRootX.BuildingArea;
                    }
                }
            }
            return outRoot;
        }
        #endregion
    }
}
