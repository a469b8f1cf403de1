/*
 * Holds one key, value and size for binding; each setter stores the value and raises a change
 * notice under that property's name.
 */
using System;
using System.Windows;

using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.FormulaEditor.Bizlogic {
  public class SymbolItemViewModel<KeyType, ValueType> : NotificationObject {
    private KeyType key;
    private ValueType value;
    private Point size;

    public KeyType Key {
      get { return this.key; }
      set { this.key = value; RaisePropertyChanged("Key"); }
    }

    public ValueType Value {
      get { return this.value; }
      set { this.value = value; RaisePropertyChanged("Value"); }
    }

    public Point Size {
      get { return this.size; }
      set { this.size = value; RaisePropertyChanged("Size"); }
    }

    /// <summary>
    /// Assigning through the properties means construction raises Key, Value and Size notices too.
    /// </summary>
    public SymbolItemViewModel(KeyType paramKey, ValueType paramValue, Point paramSize) {
      this.Key = paramKey;
      this.Value = paramValue;
      this.Size = paramSize;
    }
  }
}
