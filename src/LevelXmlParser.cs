using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml;

/// <summary>
/// Reads an encrypted level into a grid of element ids, a second-plan grid and a hint list, and
/// keeps the decrypted save and logic XML in memory.
/// </summary>
public class LevelXmlParser : MonoBehaviour
{
    //============================= VARIABLES LOCALES =============================
    private string keyCrypt = "YOUR_ENCRYPTION_KEY";

    //Variables 
    private const string configName = "config";
    private const string logicName = "logic";

    //Nivel XML
    private string[,] elementsMatrix;
    private string[,] secondPlanMatrix;
    private int levelWidth = 0;
    private int levelHeight = 0;

    //Lista Hint
    private List<levelData> hintList = new List<levelData>();

    /// <summary>
    /// One element as read from the level file, in file coordinates and before any shift to the
    /// grid origin.
    /// </summary>
    public struct LevelDateElement
    {
        public string id;
        public float pos_x;
        public float pos_y;
        public float target_x;
        public float target_y;
    };

    //XML de guardado
    private XmlDocument xmlDataSaves;
    
    //XML de lógica
    private XmlDocument xmlDataLogic;
    public int playerMaxLevel = 1;
    public string[] tutorialList;

    //============================= FUNCIONES LOCALES =============================
    void DebugTrace (string msg)
    {
    }

    //Ruta de carpeta de strings
    public string GetPathStrings(string xml_name, string extension = ".data")
    {
        string path_xml;

        // The returned path depends on the platform, and on Android the file is also copied to
        // persistentDataPath before the path is returned.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            path_xml = Application.dataPath + "/Raw/" + xml_name + extension;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            //En Android debemos leerlo como web (se encuentra en un archivo comprimido).
            string android_path = System.IO.Path.Combine(Application.streamingAssetsPath, xml_name + extension);
            // This loop blocks the calling thread until the read finishes, and each call
            // overwrites the previous copy.
            WWW reader_android = new WWW(android_path);

            //Esperando el documento
            while (!reader_android.isDone) { }

            string save_path = Application.persistentDataPath + "/" + xml_name + extension;
            File.WriteAllBytes(save_path, reader_android.bytes);

            path_xml = save_path;
        }
        else
        {
            path_xml = Application.dataPath + "/StreamingAssets/" + xml_name + extension;
        }

        return path_xml;
    }

    //Ruta donde se guardan los datos del jugador
    private string GetPathSaves(string xml_name)
    {
        return GetFolderSaves() + "/" + xml_name + ".data";
    }

    /// <summary>
    /// Saves on WebGL and Android go to persistentDataPath, and on other platforms to a Data folder
    /// beside the game data.
    /// </summary>
    private string GetFolderSaves()
    {
        string folder_path;

        if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.Android)
        {
            folder_path = Application.persistentDataPath;
        }
        else
        {
            folder_path = Application.dataPath + "/Data";
        }

        return folder_path;
    }

    //Cargar el nivel desde un XML guardado en memoria
    public void LoadLevelFromXml(string xml_name)
    {
        //Ruta de archivo de guardado a buscar
        string path_xml = GetPathStrings(xml_name);

        // The level file comes from the read-only data location, is decrypted with the same key as
        // the saves, and must decrypt to well-formed XML.
        string xml_text_crypt = File.ReadAllText(path_xml);
        string xml_text = Common.DataProtection.Decrypt(xml_text_crypt, keyCrypt);

        XmlDocument levelXmlData = new XmlDocument();
        levelXmlData.XmlResolver = null;
        levelXmlData.LoadXml(xml_text);


        List<LevelDateElement> elementList = new List<LevelDateElement>();

        //Leectura del archivo XML.
        foreach (XmlNode root in levelXmlData)
        {
            // Each child of a top-level node is one element, and child tags other than the five
            // below are ignored.
            for (int i = 0; i < root.ChildNodes.Count; i++)
            {
                XmlNode levelNode = root.ChildNodes[i];

                LevelDateElement elementData = new LevelDateElement();
                // Targets stay at -1 when the file has no target tags.
                elementData.target_x = -1;
                elementData.target_y = -1;

                //Defino el Level
                foreach (XmlNode levelData in levelNode)
                {
                    // Every element needs an id tag, or the Contains checks below fail on a null
                    // id.
                    if (levelData.LocalName == "id")
                    {
                        elementData.id = levelData.InnerText;
                    }
                    else
                    if (levelData.LocalName == "pos_x")
                    {
                        elementData.pos_x = float.Parse(levelData.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    if (levelData.LocalName == "pos_y")
                    {
                        elementData.pos_y = float.Parse(levelData.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    if (levelData.LocalName == "target_x")
                    {
                        elementData.target_x = float.Parse(levelData.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    if (levelData.LocalName == "target_y")
                    {
                        elementData.target_y = float.Parse(levelData.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                elementList.Add(elementData);
            }
        }

        //Calcular el tamaño del nivel
        int tempMinX = Int32.MaxValue;
        int tempMaxX = Int32.MinValue;
        int tempMinY = Int32.MaxValue;
        int tempMaxY = Int32.MinValue;

        // Only non-hint elements set the grid bounds, so hints may lie outside the grid.
        for (int i = 0; i < elementList.Count; i++)
        {
            if (!elementList[i].id.Contains("HINT"))
            {
                // The cast truncates toward zero, so -1.7 becomes -1.
                int x = (int)elementList[i].pos_x;
                int y = (int)elementList[i].pos_y;

                tempMinX = Mathf.Min(tempMinX, x);
                tempMaxX = Mathf.Max(tempMaxX, x);
                tempMinY = Mathf.Min(tempMinY, y);
                tempMaxY = Mathf.Max(tempMaxY, y);
            }
        }

        // For example, cells with x from -2 to 3 give a width of 6, and every x is shifted by +2.
        levelWidth = tempMaxX - tempMinX + 1;
        levelHeight = tempMaxY - tempMinY + 1;
        elementsMatrix = new string[levelWidth, levelHeight];
        secondPlanMatrix = new string[levelWidth, levelHeight];
        // Hints from a previously loaded level are dropped here.
        hintList.Clear();

        //Vaciar los elementos
        for (int i = 0; i < levelWidth; i++)
        {
            for (int j = 0; j < levelHeight; j++)
            {
                elementsMatrix[i, j] = string.Empty;
                secondPlanMatrix[i, j] = string.Empty;
            }
        }

        //Calcular el offset, para que todos los items empiezen desde 0,0
        //Por si acaso se coloca en las posiciones negativas
        for (int i = 0; i < elementList.Count; i++)
        {
            string item_id = elementList[i].id;

            // The HINT check comes first, so an id containing both HINT and SECOND is stored as a
            // hint.
            if (item_id.Contains("HINT"))
            {
                //En el caso de las Hints, no sumamos enteros si no formulas de pixeles+1x1
                levelData hintData = new levelData();
                hintData.Id = item_id;
                // Hint positions keep their float values and are shifted by the grid minimum
                // scaled by 1.28, while targets are shifted by the raw minimum.
                hintData.PosX = elementList[i].pos_x - (tempMinX * 1.28f);
                hintData.PosY = elementList[i].pos_y + (tempMinY * 1.28f);
                hintData.TargetX = elementList[i].target_x - tempMinX;
                hintData.TargetY = elementList[i].target_y - tempMinY;
                hintList.Add(hintData);
            }
            else
            {
                //Restamos los valores mínimos para inicializar el nivel en 0,0
                int new_posx = (int)elementList[i].pos_x - tempMinX;
                int new_posy = (int)elementList[i].pos_y - tempMinY;

                // If two elements land on the same cell, the later one overwrites the earlier.
                if (item_id.Contains("SECOND"))
                {
                    secondPlanMatrix[new_posx, new_posy] = item_id;
                }
                else
                {
                    elementsMatrix[new_posx, new_posy] = item_id;
                }
            }
        }
    }

    //Obtener la lista de hints de un nivel cargado por xml
    public List<levelData> GetHintList()
    {
        return hintList;
    }

    //Obtener el ancho del nivel guardado en memoria
    public int GetWidth()
    {
        return levelWidth;
    }

    //Obtener el alto del nivel guardado en memoria
    public int GetHeight()
    {
        return levelHeight;
    }

    //Obtener el elemento de un nivel guardado en memoria
    public string GetElementId(int x, int y)
    {
        // An out-of-range cell returns an empty string, the same as an empty cell.
        if (x >= 0 && y >= 0 && x < levelWidth && y < levelHeight)
            return elementsMatrix[x, y];
        else
            return string.Empty;
    }

    //Coloca el elemento de un nivel guardado en memoria
    public void SetElement(int x, int y, string id)
    {
        if (x >= 0 && y >= 0 && x < levelWidth && y < levelHeight)
            elementsMatrix[x, y] = id;
    }

    //Comparar si un elemento es igual a otro
    public bool CompareElements(int x_1, int y_1, int x_2, int y_2)
    {
        // If either cell is out of range the result is false, even when both would be empty.
        if (x_1 >= 0 && y_1 >= 0 && x_1 < levelWidth && y_1 < levelHeight)
            if (x_2 >= 0 && y_2 >= 0 && x_2 < levelWidth && y_2 < levelHeight)
                if (elementsMatrix[x_1, y_1] == elementsMatrix[x_2, y_2])
                    return true;

        return false;
    }

    //Obtener el elemento de un nivel guardado en memoria
    public string GetSecondPlanId(int x, int y)
    {
        return secondPlanMatrix[x, y];
    }

    //Coloca el elemento de un nivel guardado en memoria
    public void SetSecondPlan(int x, int y, string id)
    {
        secondPlanMatrix[x, y] = id;
    }

    //Obtener la ruta del documento en base al tipo
    private string GetPathByType(string type_xml, string document)
    {
        string path = string.Empty;

        // Any type other than "saves" or "strings" gives an empty path.
        if (type_xml == "saves")
        {
            path = GetPathSaves(document);
        }
        else
            if (type_xml == "strings")
            {
                path = GetPathStrings(document);
            }

        return path;
    }

    //Obtener el archivo XML en un formato texto
    public string GetXMLAsString(XmlDocument myxml)
    {
        StringWriter sw = new StringWriter();
        XmlTextWriter tx = new XmlTextWriter(sw);
        myxml.WriteTo(tx);

        return sw.ToString();
    }

    // obj_global comes alive first, so the save and logic are loaded before any Start reads them.
    void Awake()
    {
        LoadFromXml();
    }

    //Leer el archivo XML
    public void LoadFromXml()
    {
        //Validar que exista el directorio de guardado
        string folder_path = GetFolderSaves();

        // The save folder must exist before the save file can be written on first run.
        if (!Directory.Exists(folder_path))
        {
            Directory.CreateDirectory(folder_path);
        }

        //Ruta de archivo de guardado a buscar
        string path_xml_saves = GetPathSaves(configName);

        //Ruta del archivo de configuración a buscar
        string path_xml_logic = GetPathStrings(logicName);

        //Validar si existe el archivo, en caso que no se crear uno vacio por defecto
        if (!File.Exists(path_xml_saves))
        {
            // On first run a save holding only player_info/max_level = 1 is created.
            string temp_xml = String.Empty;

            //Creando un archivo XML vacio
            XmlTextWriter textWriter = new XmlTextWriter(path_xml_saves, System.Text.Encoding.UTF8);
            textWriter.WriteStartDocument();
            textWriter.WriteStartElement("strings");
            textWriter.WriteEndDocument();
            textWriter.Close();

            //Agregrando el estado de guardado
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The plain skeleton is read back from disk before the encrypted text replaces it.
            doc.Load(path_xml_saves);

            XmlElement player_info = doc.CreateElement("player_info");

            XmlElement max_level = doc.CreateElement("max_level");
            max_level.AppendChild(doc.CreateTextNode("1"));
            player_info.AppendChild(max_level);

            doc.DocumentElement.AppendChild(player_info);

            temp_xml = GetXMLAsString(doc);
            temp_xml = Common.DataProtection.Encrypt(temp_xml, keyCrypt);
            File.WriteAllText(path_xml_saves, temp_xml);
        }

        string xml_text_saves_crypt = File.ReadAllText(path_xml_saves);
        string xml_text_saves = Common.DataProtection.Decrypt(xml_text_saves_crypt, keyCrypt);

        xmlDataSaves = new XmlDocument();
        xmlDataSaves.XmlResolver = null;
        xmlDataSaves.LoadXml(xml_text_saves);

        string xml_text_logic_crypt = File.ReadAllText(path_xml_logic);
        string xml_text_logic = Common.DataProtection.Decrypt(xml_text_logic_crypt, keyCrypt);

        xmlDataLogic = new XmlDocument();
        xmlDataLogic.XmlResolver = null;
        xmlDataLogic.LoadXml(xml_text_logic);

        // The save must contain max_level, or indexing the empty result throws. The first match is
        // used.
        playerMaxLevel = Int32.Parse(xmlDataSaves.GetElementsByTagName("max_level")[0].InnerText);
        XmlNodeList tutorial_list = xmlDataSaves.GetElementsByTagName("tutorial");
        int count_tutorial = tutorial_list.Count;

        // When the save has no tutorial tags, tutorialList keeps its previous value.
        if (count_tutorial > 0)
        {
            tutorialList = new string[count_tutorial];
            for (int i = 0; i < count_tutorial; i++)
            {
                tutorialList[i] = tutorial_list[i].InnerText;
            }
        }
    }

    //Modificar el valor de un dato guardado
    public void UpdateValueSave(string group, string variable, string value)
    {
        DebugTrace("UpdateData ( " + group + ", " + variable + " = " + value + " )");

        //Ruta de archivo de donde se va a acceder a la variable
        string path_saves = GetPathSaves(configName);

        bool hasFind = false;

        // This works on the in-memory save, so LoadFromXml must have run first.
        if (File.Exists(path_saves))
        {
            XmlNodeList group_list = xmlDataSaves.GetElementsByTagName(variable);

            for (int i = 0; i < group_list.Count; i++)
            {
                // The tag is matched anywhere in the document, and only the first one whose parent
                // is named group is updated.
                if (group_list[i].ParentNode.LocalName == group)
                {
                    group_list[i].InnerText = value;
                    hasFind = true;
                    break;
                }
            }
        }

        // A missing value is added by AddData, which writes the file itself, so this returns early
        // to avoid a second write.
        if (!hasFind)
        {
            AddData(group, variable, value);
            return;
        }

        string temp_xml = GetXMLAsString(xmlDataSaves);
        temp_xml = Common.DataProtection.Encrypt(temp_xml, keyCrypt);
        File.WriteAllText(path_saves, temp_xml);
    }

    //Agregar un nuevo dato al guardado
    public void AddData(string group, string variable, string value)
    {
        DebugTrace("AddData  " + group + "  " + variable + "  " + value);

        //Ruta de archivo de donde se va a acceder a la variable
        string path_saves = GetPathSaves(configName);

        // With no save file, the in-memory save is replaced by an empty root before the value is
        // added.
        if (!File.Exists(path_saves))
        {
            //Creando un archivo XML vacio
            XmlTextWriter textWriter = new XmlTextWriter(path_saves, System.Text.Encoding.UTF8);
            textWriter.WriteStartDocument();
            textWriter.WriteStartElement("strings");
            textWriter.WriteEndDocument();
            textWriter.Close();

            xmlDataSaves = new XmlDocument();
            xmlDataSaves.XmlResolver = null;
            xmlDataSaves.Load(path_saves);
        }

        XmlElement group_element;

        // The first element named group anywhere in the document is reused as the group.
        bool isCreatedGroup = xmlDataSaves.GetElementsByTagName(group).Count > 0;

        if (isCreatedGroup)
        {
            group_element = (XmlElement)xmlDataSaves.GetElementsByTagName(group)[0];
        }
        else
        {
            group_element = xmlDataSaves.CreateElement(group);
        }

        // A new element is always added, even if the variable already exists, so the same variable
        // can repeat within a group.
        XmlElement data_element = xmlDataSaves.CreateElement(variable);
        XmlText group_text = xmlDataSaves.CreateTextNode(value);
        data_element.AppendChild(group_text);
        group_element.AppendChild(data_element);

        // AppendChild on an existing group moves it to the end of the root rather than copying it.
        xmlDataSaves.DocumentElement.AppendChild(group_element);

        string temp_xml = GetXMLAsString(xmlDataSaves);
        temp_xml = Common.DataProtection.Encrypt(temp_xml, keyCrypt);
        File.WriteAllText(path_saves, temp_xml);
    }

    //Obtener el valor de un dato del guardado
    public List<string> GetListFromSave(string group, string variable)
    {
        DebugTrace("GetListFromSave  " + group + "  " + variable);

        List<string> result = new List<string>();

        // Returns every value of the variable whose parent is named group, in document order, and
        // an empty list when none match.
        XmlNodeList group_list = xmlDataSaves.GetElementsByTagName(variable);

        for (int i = 0; i < group_list.Count; i++)
        {
            if (group_list[i].ParentNode.LocalName == group)
            {
                result.Add(group_list[i].InnerText);
            }
        }

        return result;
    }

    //Obtener el valor de un dato del guardado
    public string GetValueFromSave(string group, string variable)
    {
        DebugTrace("GetSavesValue ( " + group + ", " + variable + ")");

        // A missing value and an empty one both return an empty string.
        string value = string.Empty;

        XmlNodeList group_list = xmlDataSaves.GetElementsByTagName(variable);

        for (int i = 0; i < group_list.Count; i++)
        {
            if (group_list[i].ParentNode.LocalName == group)
            {
                value = group_list[i].InnerText;
                break;
            }
        }

        return value;
    }

    //Obtener el valor de un dato de la lógica
    public string GetValueFromLogic(string group, string variable)
    {
        DebugTrace("GetLogicValue (  " + group + ", " + variable + ")");

        string value = string.Empty;

        XmlNodeList group_list = xmlDataLogic.GetElementsByTagName(variable);

        for (int i = 0; i < group_list.Count; i++)
        {
            if (group_list[i].ParentNode.LocalName == group)
            {
                value = group_list[i].InnerText;
                break;
            }
        }

        return value;
    }

    public Dictionary<string, string> GetCoupleFromSave(string variable)
    {
        DebugTrace("GetListData  " + variable);

        Dictionary<string, string> result = new Dictionary<string, string>();

        XmlNodeList group_list = xmlDataSaves.GetElementsByTagName(variable);

        for (int i = 0; i < group_list.Count; i++)
        {
            // Dictionary.Add throws if two matches share the same parent name.
            result.Add(group_list[i].ParentNode.LocalName, group_list[i].InnerText);
        }

        return result;
    }

    public Dictionary<string, string> GetCoupleFromLogic(string variable)
    {
        DebugTrace("GetListData  " + variable);

        Dictionary<string, string> result = new Dictionary<string, string>();

        XmlNodeList group_list = xmlDataLogic.GetElementsByTagName(variable);

        for (int i = 0; i < group_list.Count; i++)
        {
            // Dictionary.Add throws if two matches share the same parent name.
            result.Add(group_list[i].ParentNode.LocalName, group_list[i].InnerText);
        }

        return result;
    }
}
