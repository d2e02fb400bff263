/*
 * Holds display options for a page and compares them by value: two instances are equal when all
 * four flags match, including the private RightToLeft flag.
 */
using System;

namespace com.ibm.team.feeds.view
{
  public class PageInfo
  {
    public bool IsEmbeddeble = false;
    public bool IsFocusTooltip = false;
    public bool IsHoverTooltip = false;
    private bool RightToLeft = false;
   

    public override bool Equals(Object obj)
    {
      if (obj is PageInfo)
      {
        PageInfo info = (PageInfo)obj;
        return IsFocusTooltip == info.IsFocusTooltip && IsHoverTooltip == info.IsHoverTooltip
          && RightToLeft == info.RightToLeft && IsEmbeddeble == info.IsEmbeddeble;
      }
      return false;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
}
