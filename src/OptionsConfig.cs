using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public partial class OptionsConfig {
    
    private OptionsConfigWrapper[] itemsField;
    
    private OptionsConfigMappingTable[] mappingTablesField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("Wrapper", typeof(OptionsConfigWrapper), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public OptionsConfigWrapper[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("MappingTable", typeof(OptionsConfigMappingTable), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public OptionsConfigMappingTable[] MappingTables {
        get {
            return this.mappingTablesField;
        }
        set {
            this.mappingTablesField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class OptionsConfigMappingTable {
    
    private OptionsConfigMappingTableMapItem[] mapItemField;
    
    private string nameField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("mapItem", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public OptionsConfigMappingTableMapItem[] mapItem {
        get {
            return this.mapItemField;
        }
        set {
            this.mapItemField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class OptionsConfigMappingTableMapItem {
    
    private string displayedField;
    
    private string storedField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string displayed {
        get {
            return this.displayedField;
        }
        set {
            this.displayedField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string stored {
        get {
            return this.storedField;
        }
        set {
            this.storedField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class OptionsConfigWrapper {
    
    private OptionsConfigWrapperRegKey[] regKeyField;
    
    private string nameField;
    
    private string regPathField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("regKey", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public OptionsConfigWrapperRegKey[] regKey {
        get {
            return this.regKeyField;
        }
        set {
            this.regKeyField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regPath {
        get {
            return this.regPathField;
        }
        set {
            this.regPathField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class OptionsConfigWrapperRegKey {
    
    private OptionsConfigWrapperRegKeyItem[] itemField;
    
    private string nameField;
    
    private string valueTypeField;
    
    private string valueField;
    
    private string controlTypeField;
    
    private string nameParallelField;
    
    private string regPathParallelField;
    
    private string valueParallelField;
    
    private string regTypeParallelField;
    
    private string ctrlNameField;
    
    private string regPathField;
    
    private string formatStringField;
    
    private string mappingTableField;
    
    private string regTypeField;
    
    private string regPathExportField;
    
    private string regPathImportField;
    
    private int rowsCountField;
    
    private bool caseSensitiveField;
    
    private bool resetValueField;
    
    private string valueMemberField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public OptionsConfigWrapperRegKeyItem[] item {
        get {
            return this.itemField;
        }
        set {
            this.itemField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string valueType {
        get {
            return this.valueTypeField;
        }
        set {
            this.valueTypeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string controlType {
        get {
            return this.controlTypeField;
        }
        set {
            this.controlTypeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string nameParallel {
        get {
            return this.nameParallelField;
        }
        set {
            this.nameParallelField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regPathParallel {
        get {
            return this.regPathParallelField;
        }
        set {
            this.regPathParallelField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string valueParallel {
        get {
            return this.valueParallelField;
        }
        set {
            this.valueParallelField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regTypeParallel {
        get {
            return this.regTypeParallelField;
        }
        set {
            this.regTypeParallelField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ctrlName {
        get {
            return this.ctrlNameField;
        }
        set {
            this.ctrlNameField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regPath {
        get {
            return this.regPathField;
        }
        set {
            this.regPathField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string formatString {
        get {
            return this.formatStringField;
        }
        set {
            this.formatStringField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regType {
        get {
            return this.regTypeField;
        }
        set {
            this.regTypeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string MappingTable {
        get {
            return this.mappingTableField;
        }
        set {
            this.mappingTableField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regPathImport {
        get {
            return this.regPathImportField;
        }
        set {
            this.regPathImportField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regPathExport {
        get {
            return this.regPathExportField;
        }
        set {
            this.regPathExportField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int rowsCount {
        get {
            return this.rowsCountField;
        }
        set {
            this.rowsCountField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool resetValue {
        get {
            return this.resetValueField;
        }
        set {
            this.resetValueField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool caseSensitive {
        get {
            return this.caseSensitiveField;
        }
        set {
            this.caseSensitiveField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string valueMember {
        get {
            return this.valueMemberField;
        }
        set {
            this.valueMemberField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class OptionsConfigWrapperRegKeyItem {
    
    private string nameField;
    
    private string textField;
    
    private string valueTypeField;
    
    private string valueField;
    
    private int positionField;
    
    private int rowField;
    
    private int columnField;
    
    private string controlTypeField;
    
    private string formatStringField;
    
    private string mappingTableField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string valueType {
        get {
            return this.valueTypeField;
        }
        set {
            this.valueTypeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string text {
        get {
            return this.textField;
        }
        set {
            this.textField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int position {
        get {
            return this.positionField;
        }
        set {
            this.positionField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int row {
        get {
            return this.rowField;
        }
        set {
            this.rowField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int column {
        get {
            return this.columnField;
        }
        set {
            this.columnField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string controlType {
        get {
            return this.controlTypeField;
        }
        set {
            this.controlTypeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string formatString {
        get {
            return this.formatStringField;
        }
        set {
            this.formatStringField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string MappingTable {
        get {
            return this.mappingTableField;
        }
        set {
            this.mappingTableField = value;
        }
    }
}
