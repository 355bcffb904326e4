/*
 * Tile linked to another portal that reroutes falling blocks depending on gravity. When
 * portalGravity equals the current GravityManager.gravity, BottomTile leads into linkedPortalTile.
 * When it is the exact opposite, TopTile does, so the link works from both sides.
 * SendBlockContainer teleports a container into the linked portal instead of moving it, then pulls
 * each dropable container above the origin tile down one step. Start orients the front sprite and
 * labels both ends' coordinates, and Update spins the back sprite.
 */
using UnityEngine;

public class PortalTile : Tile
{
  public UISprite portalSpriteBack;
  public UISprite portalSpriteFront;
  public Tile linkedPortalTile;
  public Vector2 portalGravity;

  public override Tile TopTile
  {
    get
    {
      // Components are compared exactly, e.g. portalGravity (0,-1) with gravity (0,1) makes the
      // linked portal the tile above.
      if(portalGravity.x == -GravityManager.gravity.x && portalGravity.y == -GravityManager.gravity.y)
	return linkedPortalTile;
      else
	return linkedTopTile;
    }
  }

  public override Tile BottomTile
  {
    get
    {
      if(portalGravity.x == GravityManager.gravity.x && portalGravity.y == GravityManager.gravity.y)
	return linkedPortalTile;
      else
	return linkedBottomTile;
    }
  }

  public override Tile LinkedBottomTileNotBlank
  {
    get
    {
      Tile portalInNearTile = BottomTile;
      if(portalInNearTile == null) return null;

      // If the tile through the portal cannot hold a block and both diagonal tiles can, nothing is
      // returned. Otherwise a holding portal target wins, then the left diagonal is tried, then
      // the right.
      if(portalInNearTile.IsBlockStay == false)
      {
	if(bottomLeftTile.IsBlockStay == true && rightBottomTile.IsBlockStay == true)
	  return null;
      }
      
      if(portalInNearTile.IsBlockStay == true)
	return portalInNearTile;

      // A diagonal is used only if the side neighbor is not a portal and no container is falling
      // toward it from above.
      if((leftTile is PortalTile) == false && bottomLeftTile.IsBlockStay == true && bottomLeftTile.HasNoDroppingBlockContainerInTopTiles == true)
	return bottomLeftTile;

      if((rightTile is PortalTile) == false && rightBottomTile.IsBlockStay == true && rightBottomTile.HasNoDroppingBlockContainerInTopTiles == true)
	return rightBottomTile;
      
      return null;
    }
  }

  // Use this for initialization
  void Start ()
  {
    // Points the front sprite against the portal's gravity direction.
    portalSpriteFront.transform.up = -portalGravity;

    UILabel label = GetComponent<UILabel>();
    // Three label lines: this tile's coordinates, a bar, then the linked portal's coordinates.
    label.text = "(" + (int)coords.x + "," + (int)coords.y + ")\n|\n(" + (int)linkedPortalTile.coords.x + "," + (int)linkedPortalTile.coords.y + ")";
  }
	
  // Update is called once per frame
  void Update ()
  {
    // Turns 180 degrees per second, negative around Vector3.forward.
    portalSpriteBack.transform.Rotate(Vector3.forward, -Time.deltaTime * 180);
  }

  public override void SendBlockContainer(Tile targetTile, BlockContainer container)
  {
    Tile originTile = container.originTile;

    // Releases the container first so this tile no longer reports it as kinematic while it
    // travels.
    if(kinematicBlockContainer == container)
    {
      kinematicBlockContainer = null;
    }

    // Only a move into the linked portal with matching gravity teleports; every other destination
    // is a normal move.
    if(targetTile == linkedPortalTile && portalGravity.x == GravityManager.gravity.x && portalGravity.y == GravityManager.gravity.y)
      container.TeleportTo(targetTile);
    else
      container.MoveTo(targetTile);
    
    // Walks upward from the container's origin tile, sending each tile's current container into
    // the tile below it in the chain, the first one into this portal. It stops when no dropable
    // tile is above or an EdgeTile is reached.
    if(originTile != null && originTile.HasDropableBlockContainer == true)
    {
      Tile originTileInTop = originTile;
      Tile targetTileInOrigin = this;
      
      while(originTileInTop != null && (originTileInTop is EdgeTile) == false )
      {
        originTileInTop.SendCurrentBlockContainerTo(targetTileInOrigin);
	
        targetTileInOrigin = originTileInTop;
        originTileInTop = originTileInTop.LinkedTopTileHasDropableBlockContainer;
      }
    }
  }

  public override void SendCurrentBlockContainerTo(Tile targetTile)
  {
    // Acts only when a kinematic container is present; it teleports when the target is any
    // PortalTile and this portal's gravity matches.
    if(HasKinematicBlockContainer)
    {
      BlockContainer container = kinematicBlockContainer;
      if(targetTile is PortalTile && portalGravity.x == GravityManager.gravity.x && portalGravity.y == GravityManager.gravity.y)
	container.TeleportTo(targetTile);
      else
	container.MoveTo(targetTile);
    }
  }
}
