/*
 * Holds one owned item: its master record, the count held and a new flag.
 */
using UnityEngine;
using System;

public class UserItemData
{
	public ItemMaster master;
	public int haveNum;
	public Boolean isNew;

  public UserItemData() {
  }
}
