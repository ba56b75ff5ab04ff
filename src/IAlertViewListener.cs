/*
 * Callbacks for an alert's positive and negative buttons, each given a string.
 */
using UnityEngine;


public interface IAlertViewListener
{
    void onAlertButtonClicked(string s);
    void onAlertNegativeButtonClicked(string s);
}
