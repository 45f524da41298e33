/*
 * Relays each input value change to onSearchTextChangedDelegate; with none assigned, changes are
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchBar : MonoBehaviour
{
    public delegate void OnSearchTextChangedDelegate(string text);
    public OnSearchTextChangedDelegate onSearchTextChangedDelegate = null;

    public void OnValueChanged(string val){
        if(onSearchTextChangedDelegate != null) {
            onSearchTextChangedDelegate(val);
        }
    }
}
