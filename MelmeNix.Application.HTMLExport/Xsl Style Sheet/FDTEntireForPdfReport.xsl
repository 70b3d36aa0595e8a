<?xml version="1.0" encoding="utf-8"?>
<!-- For the PDF report (the frame fills in the font and the logo banner height). Turns an export page (FDT/PageInfo, Info entries, the project's device tree, a device's functions) into an HTML page.
     Each function's documentation file is named in a <div name="XHTML File Name"> marker, which the exporter replaces by the file's content. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:fdt="x-schema:FDTDataTypesSchema.xml" exclude-result-prefixes="fdt">
  <xsl:output method="html" indent="no"/>

  <xsl:template match="/FDT">
    <html>
      <head>
        <title><xsl:value-of select="PageInfo/@title"/></title>
        <style type="text/css">
          body { font-family: @OEMFONTFAMILY; font-size: 10pt; }
          table.info td { padding: 1px 8px 1px 0; vertical-align: top; }
          ul.topology { list-style: none; padding-left: 16px; }
        </style>
      </head>
      <body>
        <div style="width:99.99%;">
          <xsl:if test="string(PageInfo/@image) != ''">
            <img src="{PageInfo/@image}/Logo.png" alt="" style="float:right;height:@DEVICEINFOBANNERHEIGHTpx;"/>
          </xsl:if>
          <h1><xsl:value-of select="PageInfo/@title"/></h1>
          <p><xsl:value-of select="concat(PageInfo/ApplicationInfo/@name, ' ', PageInfo/ApplicationInfo/@version)"/></p>
          <p><xsl:value-of select="PageInfo/@file"/></p>
          <table class="info">
            <xsl:for-each select="//Info[@label != '' and not(ancestor::DeviceNode)]">
              <tr>
                <td><xsl:value-of select="@label"/></td>
                <td><xsl:value-of select="@value"/></td>
              </tr>
            </xsl:for-each>
          </table>
          <xsl:if test="//Info[@name='ParentFile']">
            <p><a href="{//Info[@name='ParentFile']/@value}"><xsl:value-of select="//Info[@name='Parent']/@value"/></a></p>
          </xsl:if>
          <xsl:apply-templates select="ProjectInfo"/>
          <xsl:apply-templates select="DeviceInfo/Functions/Function"/>
          <p><xsl:value-of select="PageInfo/@footer"/></p>
        </div>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="ProjectInfo">
    <ul class="topology">
      <xsl:apply-templates select="DeviceNodes/DeviceNode"/>
    </ul>
  </xsl:template>

  <xsl:template match="DeviceNode">
    <li>
      <xsl:value-of select="concat(@channel, ' ')"/>
      <a href="{@file}"><xsl:value-of select="@name"/></a>
      <xsl:value-of select="concat(' ', @bus)"/>
      <xsl:if test="DeviceNodes/DeviceNode">
        <ul class="topology">
          <xsl:apply-templates select="DeviceNodes/DeviceNode"/>
        </ul>
      </xsl:if>
    </li>
  </xsl:template>

  <xsl:template match="Function">
    <h2><xsl:value-of select="@name"/></h2>
    <xsl:for-each select=".//DocumentVariable[@fdt:name]">
      <div name="XHTML File Name"><xsl:value-of select="@fdt:name"/></div>
    </xsl:for-each>
    <xsl:for-each select=".//FunctionLink">
      <p><a href="{@file}"><xsl:value-of select="@name"/></a></p>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
